namespace PublishingPortal.DomainModel.Models
{
    /// <summary>
    /// An article published by an owner, listed in CeOwner.PublisherArticle.
    /// </summary>
    public class CePublisherArticle
    {
    }
}
