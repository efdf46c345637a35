/*
 * Models one visit to a post as an aggregate holding only the post id and the visitor's IP
 * address; the private constructor makes the static Create the only way to build one.
 */
using SeldeLia.DevKit.Domain.Entities;

namespace SeldeLia.DevKit.Blogging.Domain.Analytics
{
    public sealed class PostVisit : AggregateRoot
    {
        private PostVisit(string postId, string ipAddress)
        {
            PostId = postId;
            IpAddress = ipAddress;
        }

        public string PostId { get; private set; }
        public string IpAddress { get; private set; }

        protected override void CheckInvariants()
        {
            return;
        }

        public static PostVisit Create(string postId, string ipAddress)
        {
            return new PostVisit(postId, ipAddress);
        }
    }
}
