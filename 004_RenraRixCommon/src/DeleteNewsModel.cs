/*
 * Input naming a news item by NewsId and RavenId, together with the acting UserName.
 */
namespace RenraRix.Common
{
    public class DeleteNewsModel
    {
        public string NewsId { get; set; }

        public string RavenId { get; set; }

        public string UserName { get; set; }
    }
}
