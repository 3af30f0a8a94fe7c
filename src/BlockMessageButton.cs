/*
 * A social button, active at login, that asks the social platform to block messages, but only
 * while the user is authenticated.
 */
using UnityEngine;

public class BlockMessageButton : SnsButton
{
    protected override bool activateInLogin { get { return true; } }

    public override void OnButtonClick()
    {
        if (!sns.IsAuthenticated())
            return;
        sns.BlockMessage(null);
    }
}
