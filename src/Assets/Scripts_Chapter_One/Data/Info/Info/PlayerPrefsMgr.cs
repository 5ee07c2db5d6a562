/*
 * Wraps PlayerPrefs for a waiting flag, stored as int 1 or 0, and for the id of the next dialogue
 * to wait for. Unset keys read back as 0, giving false and 0.
 */
using System;
using UnityEngine;
using selneRo;
using cybeZo;

public class PlayerPrefsMgr : TSingleton<PlayerPrefsMgr>, IDisposable
{
    public PlayerPrefsMgr()
    {
    }

    public void Dispose()
    {

    }

    public bool GetWaitting()
    {
        int it = PlayerPrefs.GetInt(PlayData.IsWaitting);
        return it == 1;
    }

    public void SetWaitting(bool b)
    {
        if (b)
        {
            PlayerPrefs.SetInt(PlayData.IsWaitting, 1);
        }
        else
        {
            PlayerPrefs.SetInt(PlayData.IsWaitting, 0);
        }
    }

    public int GetNextWaitDialogId()
    {
        return PlayerPrefs.GetInt("GetNextWaitDialogId");
    }

    public void SetNextWaitDialogId(int index)
    {
        PlayerPrefs.SetInt("GetNextWaitDialogId", index);
    }
}
