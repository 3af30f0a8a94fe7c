/*
 * Activates each slot marker whose matching chest entry is empty. Entries are ordered free chests
 * first, then block chests, then reward chests.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestSlotListPresenter : MonoBehaviour
{
    public GameObject[] slot;

    void Refresh()
    {
        List<bool> emptyChestInfo = new List<bool>();//해당 캐릭터 상자가 비었는지 감지하기 위함

        foreach (var chest in LocalPlayer.Lobby.freeChests)
            emptyChestInfo.Add(chest == null ? true: false);
        
        foreach (var chest in LocalPlayer.Lobby.blockChests)
            emptyChestInfo.Add(chest == null ? true: false);
        
        foreach (var chest in LocalPlayer.Lobby.rewardChests)
            emptyChestInfo.Add(chest == null ? true: false);

        // With fewer chest entries than slots, all slots are left unchanged.
        if (slot.Length > emptyChestInfo.Count)
            return;        

        for (int i = 0; i < slot.Length; i++)
        {
            slot[i].SetActive(emptyChestInfo[i]);
        }
    }
}
