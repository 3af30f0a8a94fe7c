/*
 * Presents one SNS friend as a list row showing only the profile image and nickname; the index is
 * ignored.
 */
using UnityEngine;

public class FriendProfile : SimpleListElementPresenter<SnsFriend> {
    public PresentStringValue presentProfileImage;
    public PresentStringValue presentName;

    public override void Set(int index, SnsFriend profile) {
        presentProfileImage.Invoke(profile.profileImageUrl);
        presentName.Invoke(profile.nickname);
    }
}
