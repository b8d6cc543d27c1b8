/*
 * Shape for a list of invitable friends. Each entry has an id, a name and a picture wrapper whose
 * data holds the image url and a silhouette flag; the list object also inherits the FBData error
 * fields.
 */
namespace IQ
{
	public class FBInvitable_FriendsResponse : FBData
	{
		public System.Collections.Generic.IList<InvitableFriend> data;

        public FBInvitable_FriendsResponse () {}
	}

    public class InvitableFriend
    {
        public string id;
        public string name;
        public InvitableFriendPicture picture;
        public InvitableFriend () {}
    }

    public class InvitableFriendPicture
    {
        public InvitableFriendPictureInfo data;
        public InvitableFriendPicture () {}
    }

    public class InvitableFriendPictureInfo
    {
        public bool is_silhouette;
        public string url;
        public InvitableFriendPictureInfo () {}
    }
}
