/*
 * Relays a two-player match over Photon: each Send method packs local state into a string or a few
 * ints and calls the matching PunRPC method on the other clients, which passes it to GameManager,
 * ItemManager or NetworkGameManager. Every sender except SendWinRoundMessage returns early when
 * fighting the AI, and the per-unit senders also stay silent in creep rounds. The master client
 * sends full board rows for both teams, and the other client sends only its own hand. The master
 * stores what it receives as the opponent's hand. The other client rebuilds the board as skeletons
 * and then follows per-unit updates, animations, damage and projectiles.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetworkConnection : MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance's Awake; later instances leave it unchanged.
    /// </summary>
    public static NetworkConnection instance;
    public PhotonView pv;
    public bool recivedInfo;
    /// <summary>
    /// userInfos and DoneSendingUserInfo are parallel lists: the info at index i belongs to the
    /// user ID at index i, because DoneSendingUserInfoRPC appends to both together.
    /// </summary>
    public List<string[]> userInfos = new List<string[]>();
    public List<string> DoneSendingUserInfo = new List<string>();


    void Awake()
    {
        // The object is kept across scene loads before the singleton check, so the PhotonView
        // stays available after a scene change.
        DontDestroyOnLoad(gameObject);
        if(instance == null)
        {
            instance = this;
        }
   
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SendCharacterSetup()
    {
        if (GameManager.instance.isFightingAi)
            return;

        string data = "";

        // The non-master client sends only its own hand as one 'type;level;startPositionId|' row
        // per hero, for example 'MAGE_FIRE;2;5|'.
        if (!PhotonNetwork.isMasterClient)
        {
            for (int i = 0; i < GameManager.instance.AllHeroes.Count; i++)
            {
                string type = GameManager.instance.AllHeroes[i].HeroType.ToString();
                string level = GameManager.instance.AllHeroes[i].Level.ToString();
                string startPos = GameManager.instance.AllHeroes[i].StartPosition.id.ToString();

                data += type + ";" + level + ";" + startPos + "|";
            }
        }
        else
        {
            for (int i = 0; i < GameManager.instance.AllHeroes.Count; i++)
            {
                string NetWorkId = GameManager.instance.AllHeroes[i].NetworkID.ToString();
                string type = GameManager.instance.AllHeroes[i].HeroType.ToString();
                string level = GameManager.instance.AllHeroes[i].Level.ToString();
                // F3 formatting gives text such as '(1.000, 0.000, 2.500)'; its commas don't clash
                // with the ';' and '|' separators, and NetworkGameManager.ToVector3 later splits
                // on them.
                string pos = GameManager.instance.AllHeroes[i].transform.position.ToString("F3");
                string rot = GameManager.instance.AllHeroes[i].transform.rotation.eulerAngles.y.ToString();

                string hp = GameManager.instance.AllHeroes[i].GetMaxHealth().ToString();

                // Each master row has six fields, netId;type;level;pos;rot;maxHp, which is exactly
                // the minimum SetupGameBoard accepts.
                data += NetWorkId + ";" + type + ";" + level + ";" + pos + ";" + rot + ";" + hp + "|";

            }

            // Enemy heroes follow in the same six-field form, so the receiver gets both teams in
            // one string.
            for (int i = 0; i < GameManager.instance.AllEnemieHeroes.Count; i++)
            {
                string NetWorkId = GameManager.instance.AllEnemieHeroes[i].NetworkID.ToString();
                string type = GameManager.instance.AllEnemieHeroes[i].HeroType.ToString();
                string level = GameManager.instance.AllEnemieHeroes[i].Level.ToString();
                string pos = GameManager.instance.AllEnemieHeroes[i].transform.position.ToString("F3");
                string rot = GameManager.instance.AllEnemieHeroes[i].transform.rotation.eulerAngles.y.ToString();

                string hp = GameManager.instance.AllEnemieHeroes[i].GetMaxHealth().ToString();

                data += NetWorkId + ";" + type + ";" + level + ";" + pos + ";" + rot + ";" + hp + "|";

            }
        }

        // Every row ends with '|', so the receiver's split yields an empty last entry, which its
        // field-count check drops.
        pv.RPC("SendCharacterSetupRPC", PhotonTargets.Others, data);
    }

    [PunRPC]
    public void SendCharacterSetupRPC(string aData)
    {
        if (PhotonNetwork.isMasterClient)
        {
            // On the master, the data is the other client's hand, stored as the opponent's
            // starting hand.
            GameManager.instance.SetStartingHandOpponent(aData);
        }
        else
        {
            GameManager.instance.ReadyButton.SetActive(false);
            if(!GameManager.instance.GetIsCreepRound())
            {
                // The other client builds skeletons from the master's rows and hides its own
                // heroes so that only the skeletons show. It then sets NetworkRounndIsLive, which
                // NetworkGameManager checks before applying position updates and animations;
                // RoundReset shows the heroes again.
                NetworkGameManager.instance.SetupGameBoard(aData);

                for (int i = 0; i < GameManager.instance.AllHeroes.Count; i++)
                {
                    GameManager.instance.AllHeroes[i].gameObject.SetActive(false);
                }

                GameManager.instance.NetworkRounndIsLive = true;
            }


        }

    }

    public void SendItemSetup()
    {
        if (GameManager.instance.isFightingAi)
            return;

        string data = "";

        if (!PhotonNetwork.isMasterClient)
        {
            // Both roles send the same item string; as the receiver below shows, only the master
            // acts on it.
            data = ItemManager.instance.GetItemsData();
        }
        else
        {
            data = ItemManager.instance.GetItemsData();

        }

        pv.RPC("SendItemSetupRPC", PhotonTargets.Others, data);
    }

    [PunRPC]
    public void SendItemSetupRPC(string aData)
    {
        // An empty string means there is nothing to set up, so it is dropped before the role
        // check.
        if (aData.Length <= 0)
            return;

        if (PhotonNetwork.isMasterClient)
        {
            ItemManager.instance.SetupOpponentItems(aData);
        }
    }

    public void SendCharacterUpdate()
    {
        if (GameManager.instance.isFightingAi)
            return;

        // Update rows carry only netId;pos;rot;hp and are matched by network ID on the receiver.
        // Here hp is RoundHealth, while the setup rows carried the maximum, so the remote bar
        // shows current health over maximum.
        if (!GameManager.instance.GetIsCreepRound())
        {
            string data = "";

            for (int i = 0; i < GameManager.instance.AllHeroes.Count; i++)
            {
                string NetWorkId = GameManager.instance.AllHeroes[i].NetworkID.ToString();
                string pos = GameManager.instance.AllHeroes[i].transform.position.ToString("F3");
                string rot = GameManager.instance.AllHeroes[i].transform.rotation.eulerAngles.y.ToString();
                string hp = GameManager.instance.AllHeroes[i].RoundHealth.ToString();

                data += NetWorkId + ";" + pos + ";" + rot + ";" + hp + "|";
            }

            for (int i = 0; i < GameManager.instance.AllEnemieHeroes.Count; i++)
            {
                string NetWorkId = GameManager.instance.AllEnemieHeroes[i].NetworkID.ToString();
                string pos = GameManager.instance.AllEnemieHeroes[i].transform.position.ToString("F3");
                string rot = GameManager.instance.AllEnemieHeroes[i].transform.rotation.eulerAngles.y.ToString();
                string hp = GameManager.instance.AllEnemieHeroes[i].RoundHealth.ToString();

                data += NetWorkId + ";" + pos + ";" + rot + ";" + hp + "|";
            }

            pv.RPC("SendCharacterUpdateRPC", PhotonTargets.Others, data);
        }
    }

    [PunRPC]
    public void SendCharacterUpdateRPC(string aData)
    {
        // The manager's instance getter returns null when no object named NetworkGameManager is in
        // the scene, and in that case the update is ignored.
        if (NetworkGameManager.instance != null)
        {
            NetworkGameManager.instance.UpdateGameBoardMessage(aData);
        }
    }

    public void PlayAnimation(int aCharId, string aAnimation)
    {
        if (GameManager.instance.isFightingAi)
            return;

        if (!GameManager.instance.GetIsCreepRound())
        {
            pv.RPC("PlayAnimationRPC", PhotonTargets.Others, aCharId, aAnimation);
        }
    }

    [PunRPC]
    public void PlayAnimationRPC(int ACharID, string aAnimation)
    {
        if (NetworkGameManager.instance != null)
        {
            NetworkGameManager.instance.PlayAnimation(ACharID, aAnimation);
        }
    }

    /// <summary>
    /// The other side replays damage only as a floating number. aType picks its style in
    /// NetworkSkeletton.ShowDamageNumber: 1 'Critical', 2 'Dot', anything else 'default'.
    /// </summary>
    public void TakeDamage(int aUnitId, int aType, int aValue)
    {
        if (GameManager.instance.isFightingAi)
            return;

        if (!GameManager.instance.GetIsCreepRound())
        {
            pv.RPC("TakeDamageRPC", PhotonTargets.Others, aUnitId, aType, aValue);
        }
    }

    [PunRPC]
    public void TakeDamageRPC(int aUnitId, int aType, int aValue)
    {
        NetworkGameManager.instance.DoDamage(aUnitId, aType, aValue);
    }

    /// <summary>
    /// aType selects what the remote skeleton fires: 1 an arrow, 2 a fireball, 3 a heal. The
    /// receiver looks up the target by its network ID.
    /// </summary>
    public void SendProjectile(int aUnitId, int aProjectileTargetId, int aType)
    {
        if (GameManager.instance.isFightingAi)
            return;

        if (!GameManager.instance.GetIsCreepRound())
        {
            pv.RPC("SendProjectileRPC", PhotonTargets.Others, aUnitId, aProjectileTargetId, aType);
        }
    }

    [PunRPC]
    public void SendProjectileRPC(int aUnitId, int aProjectileTargetId, int aType)
    {
        NetworkGameManager.instance.SendProjectile(aUnitId, aProjectileTargetId, aType);
    }

    public void DoneForNextRound(int aRound)
    {
        if (GameManager.instance.isFightingAi)
            return;

        string data = "";


        pv.RPC("DoneForNextRoundRPC", PhotonTargets.Others, aRound, data);

    }

    [PunRPC]
    public void DoneForNextRoundRPC(int aRound, string aUnitTeam)
    {

    }

    public void SendWinRoundMessage()
    {
        // The AI and creep-round checks for the win message sit on the receiving side, so this RPC
        // is sent in every case.
        pv.RPC("SendWinRoundMessageRPC", PhotonTargets.Others);
    }

    [PunRPC]
    public void SendWinRoundMessageRPC()
    {
        if (GameManager.instance.isFightingAi)
            return;

        if (!GameManager.instance.GetIsCreepRound())
        {
            GameManager.instance.WinMessageReceived();
        }
    }

    public void SendLostRoundMessage()
    {
        if (GameManager.instance.isFightingAi)
            return;

        // The lost message checks the AI flag before sending and the creep round on arrival.
        pv.RPC("SendLostMessageRPC", PhotonTargets.Others);
    }

    [PunRPC]
    public void SendLostMessageRPC()
    {
        if (!GameManager.instance.GetIsCreepRound())
        {
            GameManager.instance.LostMessageReceived();
        }
    }
    


    [PunRPC]
    public void DoneSendingUserInfoRPC(string userID, string[] userInformation)
    {
        // Each user ID is recorded once, with its info stored at the same index.
        if(!DoneSendingUserInfo.Contains(userID))
        {
            if (!DoneSendingUserInfo.Contains(userID))
            {
                userInfos.Add(userInformation);
                DoneSendingUserInfo.Add(userID);

                // Walks every recorded user and gives the info of each one that isn't the local
                // player to the search window. If more than one other user is recorded, the last
                // one wins.
                for (int i = 0; i < DoneSendingUserInfo.Count; i++)
                {
                    if(DoneSendingUserInfo[i] != PhotonNetwork.player.UserId)
                    {
                        Menu_HeroSelection.instance.SerachWindow.otherPlayerDataString = userInfos[i];
                    }
                }


            }
        }
    }
}
