using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;
#if UNITY_IOS
using UnityEngine.iOS;
#endif
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;
using System;
using System.Text;
using Facebook.Unity;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;


public class PlayFabHandler : MonoBehaviour
{
    public static PlayFabHandler _instance;
    public static PlayFabHandler instance
    {
        get
        {
            if (_instance == null)
            {
                if (GameObject.Find("PlayFabHandler") != null)
                {
                    _instance = GameObject.Find("PlayFabHandler").GetComponent<PlayFabHandler>();
                }
                else
                {
                    _instance = Instantiate(GameObject.Find("GameManager").GetComponent<GameManager>().playfabPrefb).GetComponent<PlayFabHandler>();
                }
            }
            return _instance;
        }

    }
    bool hasConnected;   
    public BalancingData myData;
    public int LastGameResult;

    private Dictionary<UserDataEnum, string> _playfabRequests = new Dictionary<UserDataEnum, string>();
    public Dictionary<UserDataEnum, string> UserData = new Dictionary<UserDataEnum, string>();
    private int _playfabUpdateAttempts;

    public List<Sprite> PortratPictures = new List<Sprite>();

    public string OpponentName = "";
    public string OpponentLevel = "";

    private string PlayFabID = "";

    void Start()
    {
        Appodeal.initialize("YOUR_APPODEAL_APP_KEY", Appodeal.INTERSTITIAL);
        DontDestroyOnLoad(this);
        LoadInternalData();

        Connect();        
    }

    void Awake()
    {
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }

    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
    }

    public void LoadInternalData()
    {
        
        myData = new BalancingData();
        myData.SelectedHero = 0;
        myData.Hero1Level = 1;
        myData.Hero1Wins = 0;
        myData.Hero1Loses = 0;
        myData.Hero1Row = 0;
        myData.Hero2Level = 3;
        myData.Hero2Wins = 0;
        myData.Hero2Loses = 0;
        myData.Hero2Row = 2;
        myData.Hero3Level = 5;
        myData.Hero3Wins = 0;
        myData.Hero3Loses = 0;
        myData.Hero3Row = 4;
        myData.Hero4Level = 5;
        myData.Hero4Wins = 0;
        myData.Hero4Loses = 0;
        myData.Hero4Row = 4;
        myData.Name = "Undefined";
    }

    private void Connect()
    {
        Menu_HeroSelection.instance.OpenLoading();

        PlayFabSettings.TitleId = "YOUR_PLAYFAB_TITLE_ID";
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        string android_id = secure.CallStatic<string>("getString", contentResolver, "android_id");

        var request = new LoginWithAndroidDeviceIDRequest { TitleId = PlayFabSettings.TitleId, AndroidDeviceId = android_id, CreateAccount = true };
        PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnLoginSuccess, OnLoginFailure);
        
    }

    private void OnLoginSuccess(LoginResult result)
    {
        InvokeRepeating("SendToPlayfab", 1.0f, 0.5f);

        PlayFabID = result.PlayFabId;

        PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), resultVal =>
        {

        }, (error) =>
        {
            Debug.Log("Unable to get balancing.");
            Debug.Log(error.ErrorMessage);
        });

        if (result.NewlyCreated)
        {
            SetNewUserData();
            UpdateBalancingTileData();
            Menu_HeroSelection.instance.UpdateNameWindowOpen();
            hasConnected = true;
            UpdateLeaderboardStats();
        }
        else
        {
            // call to get user data and CloseLoading() when done loading user data
            LoadUserData();
        }
    }

    public void BoughPack()
    {
        PlayerPrefs.SetInt("HasBoughtHeroes", 1);
        if (GameObject.Find("Canvas").transform.Find("Shop") != null)
        {
            GameObject.Find("Canvas").transform.Find("Shop").GetComponent<ShopWindow>().CloseWindow();
        }
    }

    public void BoughNoAds()
    {
        PlayerPrefs.SetInt("RemoveAds", 1);
        if (GameObject.Find("Canvas").transform.Find("Shop") != null)
        {
            GameObject.Find("Canvas").transform.Find("Shop").GetComponent<ShopWindow>().CloseWindow();
        }
    }

    private void OnLoginFailure(PlayFabError error)
    {
        Debug.LogError("Playfab Login Failure: " + error.GenerateErrorReport());
        Menu_HeroSelection.instance.CloseLoading();

        if (GameManager.instance.inTestScene)
        {
            CombatTestingManager.instance.FinishedLoading();
        }
        else
        {
            // Signs in again a little later, as the connection may be back by then.
            Invoke("Connect", 5f);
        }
    }

    void Update()
    {
    }

    public void SetNewHeroSelection(int aSelection)
    {
    }

    public string GetName()
    {
        if(myData == null)
        {
            return "";
        }
        return myData.Name;
    }

    

    public string SkillText(int aHero)
    {
        if(aHero == 0)
        {
            if (myData.Hero1Level >= 3)
            {
                return "1 extra card re-roll";
            }
            else
            {
                return "Locked until level 3";
            }
        }
        else if(aHero == 1)
        {
            if (myData.Hero2Level >= 3)
            {
                return "Starts with a random item";
            }
            else
            {
                return "Locked until level 3";
            }
        }
        else if(aHero == 2)
        {
            if (myData.Hero3Level >= 3)
            {
                return "Starts with 1 extra gold";
            }
            else
            {
                return "Locked until level 3";
            }
        }
        else if (aHero == 3)
        {
            if (myData.Hero4Level >= 3)
            {
                return "Sell heroes without losing money";
            }
            else
            {
                return "Locked until level 3";
            }
        }

        return "Locked until level 3";
    }

    public int GetLevel(int aHero)
    {
        if(aHero == 0)
        {
            return myData.Hero1Level;
        }
        if(aHero == 1)
        {
            return myData.Hero2Level;
        }
        if(aHero == 2)
        {
            return myData.Hero3Level;
        }
        if(aHero == 3)
        {
            return myData.Hero4Level;
        }
        return 0;
    }

    public int GetTotalLevel()
    {
        if (myData == null)
        {
            return -1;
        }
        return myData.Hero2Level + myData.Hero1Level + myData.Hero3Level + myData.Hero4Level;
    }

    public string GetInARow(int aHero)
    {
        int row = 0;
        if(aHero == 0)
        {
            row = myData.Hero1Row;
        }
        if(aHero == 1)
        {
            row = myData.Hero2Row;
        }
        if(aHero == 2)
        {
            row = myData.Hero3Row;
        }
        if (aHero == 3)
        {
            row = myData.Hero4Row;
        }

        int level = GetLevel(aHero);
        if(level == 0)
        {
            return row.ToString() + "/1";
        }
        if (level == 1)
        {
            return row.ToString() + "/2";
        }
        if (level == 2)
        {
            return row.ToString() + "/3";
        }
        if (level == 3)
        {
            return row.ToString() + "/4";
        }
        else
        {
            return row.ToString() + "/5";
        }
    }

    public int GetInARowINT(int aHero)
    {
        int row = 0;
        if (aHero == 0)
        {
            row = myData.Hero1Row;
        }
        if (aHero == 1)
        {
            row = myData.Hero2Row;
        }
        if (aHero == 2)
        {
            row = myData.Hero3Row;
        }
        if (aHero == 3)
        {
            row = myData.Hero4Row;
        }
      
        return row;
    }

    public enum UserDataEnum
    {
        SelectedHero,
        Hero1Level,
        Hero1Wins,
        Hero1Loses,
        Hero1Row,
        Hero2Level,
        Hero2Wins,
        Hero2Loses,
        Hero2Row,
        Hero3Level,
        Hero3Wins,
        Hero3Loses,
        Hero3Row,
        Name,
        Hero4Level,
        Hero4Wins,
        Hero4Loses,
        Hero4Row,
        COUNT
    }
    public void SetNewUserData()
    {
        var request = new UpdateUserDataRequest()
        {
            Data = new Dictionary<string, string>  {
                { UserDataEnum.SelectedHero.ToString(), GetDefaultValue(UserDataEnum.SelectedHero) },

                { UserDataEnum.Hero1Level.ToString(), GetDefaultValue(UserDataEnum.Hero1Level) },
                { UserDataEnum.Hero1Wins.ToString(), GetDefaultValue(UserDataEnum.Hero1Wins)},
                { UserDataEnum.Hero1Loses.ToString(), GetDefaultValue(UserDataEnum.Hero1Loses) },
                { UserDataEnum.Hero1Row.ToString(), GetDefaultValue( UserDataEnum.Hero1Row) },

                { UserDataEnum.Hero2Level.ToString(), GetDefaultValue(UserDataEnum.Hero2Level) },
                { UserDataEnum.Hero2Wins.ToString(),  GetDefaultValue(UserDataEnum.Hero2Wins) },
                { UserDataEnum.Hero2Loses.ToString(), GetDefaultValue(UserDataEnum.Hero2Loses) },
                { UserDataEnum.Hero2Row.ToString(),  GetDefaultValue(UserDataEnum.Hero2Row) },

                { UserDataEnum.Hero3Level.ToString(), GetDefaultValue(UserDataEnum.Hero3Level) },
                { UserDataEnum.Hero3Wins.ToString(), GetDefaultValue(UserDataEnum.Hero3Wins) },
                { UserDataEnum.Hero3Loses.ToString(), GetDefaultValue(UserDataEnum.Hero3Loses) },
                { UserDataEnum.Hero3Row.ToString(), GetDefaultValue(UserDataEnum.Hero3Row) },

                { UserDataEnum.Name.ToString(), GetDefaultValue(UserDataEnum.Name) },
                { UserDataEnum.Hero4Level.ToString(), GetDefaultValue(UserDataEnum.Hero4Level) },
                { UserDataEnum.Hero4Wins.ToString(), GetDefaultValue(UserDataEnum.Hero4Wins) },
                { UserDataEnum.Hero4Loses.ToString(), GetDefaultValue(UserDataEnum.Hero4Loses) },
                { UserDataEnum.Hero4Row.ToString(), GetDefaultValue(UserDataEnum.Hero4Row) },
            }
        };

        SetDataFor(request, true);
    }

    public void SetDataFor(UserDataEnum dataType, string value, bool saveToFile = true, bool forceSend = false)
    {
        if (!UserData.ContainsKey(dataType))
        {
            UserData.Add(dataType, GetDefaultValue(dataType));
        }
        //if the current data is the same as the new data and it is not a force send command
        else if (!forceSend && UserData[dataType] == value)
        {
            //dont reset the data, and safe time!
            return;
        }

        UserData[dataType] = value;

        if (_playfabRequests.ContainsKey(dataType))
        {
            _playfabRequests.Remove(dataType);
        }

        _playfabRequests.Add(dataType, value);
    }

    private void SetDataFor(UpdateUserDataRequest request, bool forceSend = false, bool isOldData = false)
    {
        //you cannot loop trough enums, so by doing this, we fix this
        List<UserDataEnum> enumList = Enum.GetValues(typeof(UserDataEnum)).Cast<UserDataEnum>().ToList();

        foreach (var data in request.Data)
        {
            //try to find the enum with the same name as the datatype, to securely link the two with eachother
            var dataEnum = enumList.FirstOrDefault(t => t.ToString() == data.Key);
            //if this value is old do not replace the newest data (as this is in the playfabRequests) with our old data. But if it was not old, just overwrite or send the data
            if (!isOldData || !_playfabRequests.ContainsKey(dataEnum))
                SetDataFor(dataEnum, data.Value, false, forceSend);
        }
    }

    private string GetDefaultValue(UserDataEnum type)
    {
        switch (type)
        {
            case UserDataEnum.SelectedHero:
                return "0";
            case UserDataEnum.Hero1Level:
                return "0";
            case UserDataEnum.Hero1Wins:
                return "0";
            case UserDataEnum.Hero1Loses:
                return "0";
            case UserDataEnum.Hero1Row:
                return "0";
            case UserDataEnum.Hero2Level:
                return "0";
            case UserDataEnum.Hero2Wins:
                return "0";
            case UserDataEnum.Hero2Loses:
                return "0";
            case UserDataEnum.Hero2Row:
                return "0";
            case UserDataEnum.Hero3Level:
                return "0";
            case UserDataEnum.Hero3Wins:
                return "0";
            case UserDataEnum.Hero3Loses:
                return "0";
            case UserDataEnum.Hero3Row:
                return "0";
            case UserDataEnum.Name:
                return "Player";

            case UserDataEnum.Hero4Level:
                return "0";
            case UserDataEnum.Hero4Wins:
                return "0";
            case UserDataEnum.Hero4Loses:
                return "0";
            case UserDataEnum.Hero4Row:
                return "0";


            default:
                return "0";
        }
    }

    //send saved up playfab requests, as if it has nothing to send, it does not do anything
    private void SendToPlayfab()
    {
        if (_playfabRequests.Count == 0)
        {
            return;
        }
        //due to this being a realtime ingame saving system, we want to update everything, but we want to limit each request, as if it fails, the entire request queue fails, so much less data loss.
        Dictionary<UserDataEnum, string> _playfabCopy = new Dictionary<UserDataEnum, string>(_playfabRequests);
        _playfabRequests.Clear();

        var singleRequest = new UpdateUserDataRequest
        {
            Data = new Dictionary<string,string>()
        };

        int maxValues = 10;
        List<UserDataEnum> cleanupList = new List<UserDataEnum>();
        foreach (var data in _playfabCopy)
        {
            if (!singleRequest.Data.ContainsKey(data.Key.ToString()))
            {
                singleRequest.Data.Add(data.Key.ToString(), data.Value);

                cleanupList.Add(data.Key);

                maxValues--;

                if (maxValues == 0)
                {
                    break;
                }                
            }
        }

        foreach (var cleanup in cleanupList)
        {
            _playfabCopy.Remove(cleanup);
        }

        foreach (var data in _playfabCopy)
        {
            _playfabRequests.Add(data.Key, data.Value);
        }

        cleanupList.Clear();
        _playfabCopy.Clear();

        _playfabUpdateAttempts++;
        PlayFabClientAPI.UpdateUserData(singleRequest,
            result =>
            {
                Menu_HeroSelection.instance.CloseLoading();

                _playfabUpdateAttempts = 0;
            },
            error =>
            {
                if (_playfabUpdateAttempts < 5)
                {
                    SetDataFor(singleRequest, true, true);
                }
                else
                {
                    _playfabUpdateAttempts = 0;
                }

                StringBuilder errorMessage = new StringBuilder();
                errorMessage.Append("Could not send update request to playfab.\n");
                errorMessage.AppendFormat("Update contains {0} requests:\n", singleRequest.Data.Count);
                foreach (var data in singleRequest.Data)
                {
                    errorMessage.AppendFormat("key: {0}, value: {1}\n", data.Key, data.Value);
                }

                Debug.LogError(errorMessage.ToString());
                Debug.LogError(error.ErrorMessage);

            });
    }

    private void LoadUserData()
    {
        Menu_HeroSelection.instance.OpenLoading();
        PlayFabClientAPI.GetUserData(new GetUserDataRequest() { PlayFabId = PlayFabID, Keys = null },
            result =>
            {
                hasConnected = true;
                Menu_HeroSelection.instance.CloseLoading();
                // An account with no data yet gets the default of each missing value, as a new one.
                if (result.Data == null)
                {
                    Debug.LogError("No user data available");
                }
                else
                {
                    for (int i = 0; i < (int)UserDataEnum.COUNT; i++)
                    {
                        UserDataEnum type = (UserDataEnum)i;

                        if (!UserData.ContainsKey(type))
                        {
                            UserData.Add(type, "");
                        }

                        if (result.Data.ContainsKey(type.ToString()))
                        {
                            UserData[type] = result.Data[type.ToString()].Value;
                        }
                        else
                        {
                            SetDataFor(type, GetDefaultValue(type));
                        }
                    }

                    myData.SelectedHero = int.Parse(UserData[UserDataEnum.SelectedHero]);

                    myData.Hero1Level = int.Parse(UserData[UserDataEnum.Hero1Level]);
                    myData.Hero1Wins = int.Parse(UserData[UserDataEnum.Hero1Wins]);
                    myData.Hero1Loses = int.Parse(UserData[UserDataEnum.Hero1Loses]);
                    myData.Hero1Row = int.Parse(UserData[UserDataEnum.Hero1Row]);

                    myData.Hero2Level = int.Parse(UserData[UserDataEnum.Hero2Level]);
                    myData.Hero2Wins = int.Parse(UserData[UserDataEnum.Hero2Wins]);
                    myData.Hero2Loses = int.Parse(UserData[UserDataEnum.Hero2Loses]);
                    myData.Hero2Row = int.Parse(UserData[UserDataEnum.Hero2Row]);

                    myData.Hero3Level = int.Parse(UserData[UserDataEnum.Hero3Level]);
                    myData.Hero3Wins = int.Parse(UserData[UserDataEnum.Hero3Wins]);
                    myData.Hero3Loses = int.Parse(UserData[UserDataEnum.Hero3Loses]);
                    myData.Hero3Row = int.Parse(UserData[UserDataEnum.Hero3Row]);

                    myData.Hero4Level = int.Parse(UserData[UserDataEnum.Hero4Level]);
                    myData.Hero4Wins = int.Parse(UserData[UserDataEnum.Hero4Wins]);
                    myData.Hero4Loses = int.Parse(UserData[UserDataEnum.Hero4Loses]);
                    myData.Hero4Row = int.Parse(UserData[UserDataEnum.Hero4Row]);

                    myData.Name = UserData[UserDataEnum.Name];

                    if (SceneManager.GetActiveScene().name != "_GameScreen")
                    {
                        Menu_HeroSelection.instance.UpdateInfo(true);
                    }
                    UpdateBalancingTileData();
                    UpdateLeaderboardStats();
                }
            },
            error =>
            {
                Debug.LogError("Got error retrieving user data:\n" + error.ErrorMessage);
                // Asks again a little later; the data and the balancing come with the answer.
                Menu_HeroSelection.instance.CloseLoading();
                Invoke("LoadUserData", 5f);
            });
    }

    public void UpdateDisplayName(string aName)
    {
        // The name is kept only once the server has taken it; a refused one leaves the old name.
        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest
        {
            DisplayName = aName
        }, result => UpdateUserDisplayNameCallback(aName), UpdateUserDisplayNameFailed);
    }

    void UpdateUserDisplayNameCallback(string aName)
    {
        Debug.Log("Sucess: Chanegd Name");
        SetDataFor(UserDataEnum.Name, aName);
        myData.Name = aName;

        SendToPlayfab();
    }

    void UpdateUserDisplayNameFailed(PlayFabError result)
    {
        Debug.Log("Failed: Chanegd Name");
        Menu_HeroSelection.instance.CloseLoading();
    }

    public void UpdateBalancingTileData()
    {
        Menu_HeroSelection.instance.OpenLoading();

        PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), result =>
        {
            Menu_HeroSelection.instance.CloseLoading();

            if(GameManager.instance != null && GameManager.instance.inTestScene)
            {
                CombatTestingManager.instance.FinishedLoading();
            }

            hasConnected = true;
            if (result.Data == null || result.Data.Count == 0)
            {
                Debug.LogError("No user data available");
            }
            else
            {
                Balancing.BalancingData = result.Data;
                Balancing.LoadJson();
            }
        }, (error) =>
        {
            Menu_HeroSelection.instance.CloseLoading();
            Debug.LogError("Got error retrieving user data:\n" + error.ErrorMessage);

        });
    }

    public void UpdateBalancingTileDataFromMenu()
    {
        PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), result =>
         {
             hasConnected = true;
             if (result.Data == null || result.Data.Count == 0)
             {
                 Debug.LogError("No user data available");
             }
             else
             {
                 Balancing.BalancingData = result.Data;
                 Balancing.LoadJson();
             }
         }, (error) =>
         {
             Debug.LogError("Got error retrieving user data:\n" + error.ErrorMessage);

         });
    }

    public void WonGame(int aHero)
    {
        if (aHero == 0)
        {
            myData.Hero1Wins++;
            myData.Hero1Row++;
            if(myData.Hero1Level == 0 && myData.Hero1Row >= 1)
            {
                myData.Hero1Level += 1;
                myData.Hero1Row = 0;
            }
            else if(myData.Hero1Level == 1 && myData.Hero1Row >= 2)
            {
                myData.Hero1Level += 1;
                myData.Hero1Row = 0;
            }
            else if(myData.Hero1Level == 2 && myData.Hero1Row >= 3)
            {
                myData.Hero1Level += 1;
                myData.Hero1Row = 0;
            }
            else if(myData.Hero1Level == 3 && myData.Hero1Row >= 4)
            {
                myData.Hero1Level += 1;
                myData.Hero1Row = 0;
            }
            else if(myData.Hero1Level > 3 && myData.Hero1Row >= 5)
            {
                myData.Hero1Level += 1;
                myData.Hero1Row = 0;
            }
        }
        if (aHero == 1)
        {
            myData.Hero2Wins++;
            myData.Hero2Row++;
            if (myData.Hero2Level == 0 && myData.Hero2Row >= 1)
            {
                myData.Hero2Level += 1;
                myData.Hero2Row = 0;
            }
            else if (myData.Hero2Level == 1 && myData.Hero2Row >= 2)
            {
                myData.Hero2Level += 1;
                myData.Hero2Row = 0;
            }
            else if (myData.Hero2Level == 2 && myData.Hero2Row >= 3)
            {
                myData.Hero2Level += 1;
                myData.Hero2Row = 0;
            }
            else if (myData.Hero2Level == 3 && myData.Hero2Row >= 4)
            {
                myData.Hero2Level += 1;
                myData.Hero2Row = 0;
            }
            else if (myData.Hero2Level > 3 && myData.Hero2Row >= 5)
            {
                myData.Hero2Level += 1;
                myData.Hero2Row = 0;
            }
        }
        if (aHero == 2)
        {
            myData.Hero3Wins++;
            myData.Hero3Row++;
            if (myData.Hero3Level == 0 && myData.Hero3Row >= 1)
            {
                myData.Hero3Level += 1;
                myData.Hero3Row = 0;
            }
            else if (myData.Hero3Level == 1 && myData.Hero3Row >= 2)
            {
                myData.Hero3Level += 1;
                myData.Hero3Row = 0;
            }
            else if (myData.Hero3Level == 2 && myData.Hero3Row >= 3)
            {
                myData.Hero3Level += 1;
                myData.Hero3Row = 0;
            }
            else if (myData.Hero3Level == 3 && myData.Hero3Row >= 4)
            {
                myData.Hero3Level += 1;
                myData.Hero3Row = 0;
            }
            else if (myData.Hero3Level > 3 && myData.Hero3Row >= 5)
            {
                myData.Hero3Level += 1;
                myData.Hero3Row = 0;
            }
        }
        if (aHero == 3)
        {
            myData.Hero4Wins++;
            myData.Hero4Row++;
            if (myData.Hero4Level == 0 && myData.Hero4Row >= 1)
            {
                myData.Hero4Level += 1;
                myData.Hero4Row = 0;
            }
            else if (myData.Hero4Level == 1 && myData.Hero4Row >= 2)
            {
                myData.Hero4Level += 1;
                myData.Hero4Row = 0;
            }
            else if (myData.Hero4Level == 2 && myData.Hero4Row >= 3)
            {
                myData.Hero4Level += 1;
                myData.Hero4Row = 0;
            }
            else if (myData.Hero4Level == 3 && myData.Hero4Row >= 4)
            {
                myData.Hero4Level += 1;
                myData.Hero4Row = 0;
            }
            else if (myData.Hero4Level > 3 && myData.Hero4Row >= 5)
            {
                myData.Hero4Level += 1;
                myData.Hero4Row = 0;
            }
        }
        

        SetDataFor(UserDataEnum.Hero1Level, myData.Hero1Level.ToString());
        SetDataFor(UserDataEnum.Hero1Row, myData.Hero1Row.ToString());
        SetDataFor(UserDataEnum.Hero1Wins, myData.Hero1Wins.ToString());
        SetDataFor(UserDataEnum.Hero1Loses, myData.Hero1Loses.ToString());

        SetDataFor(UserDataEnum.Hero2Level, myData.Hero2Level.ToString());
        SetDataFor(UserDataEnum.Hero2Row, myData.Hero2Row.ToString());
        SetDataFor(UserDataEnum.Hero2Wins, myData.Hero2Wins.ToString());
        SetDataFor(UserDataEnum.Hero2Loses, myData.Hero2Loses.ToString());

        SetDataFor(UserDataEnum.Hero3Level, myData.Hero3Level.ToString());
        SetDataFor(UserDataEnum.Hero3Row, myData.Hero3Row.ToString());
        SetDataFor(UserDataEnum.Hero3Wins, myData.Hero3Wins.ToString());
        SetDataFor(UserDataEnum.Hero3Loses, myData.Hero3Loses.ToString());

        SetDataFor(UserDataEnum.Hero4Level, myData.Hero4Level.ToString());
        SetDataFor(UserDataEnum.Hero4Row, myData.Hero4Row.ToString());
        SetDataFor(UserDataEnum.Hero4Wins, myData.Hero4Wins.ToString());
        SetDataFor(UserDataEnum.Hero4Loses, myData.Hero4Loses.ToString());

        SendToPlayfab();
    }

    public void LostGame(int aHero)
    {
        if(aHero == 0)
        {
            myData.Hero1Loses++;
            myData.Hero1Row = 0;
        }
        if (aHero == 1)
        {
            myData.Hero2Loses++;
            myData.Hero2Row = 0;
        }
        if (aHero == 2)
        {
            myData.Hero3Loses++;
            myData.Hero3Row = 0;
        }
        if (aHero == 3)
        {
            myData.Hero4Loses++;
            myData.Hero4Row = 0;
        }
       
        SetDataFor(UserDataEnum.Hero1Level, myData.Hero1Level.ToString());
        SetDataFor(UserDataEnum.Hero1Row, myData.Hero1Row.ToString());
        SetDataFor(UserDataEnum.Hero1Wins, myData.Hero1Wins.ToString());
        SetDataFor(UserDataEnum.Hero1Loses, myData.Hero1Loses.ToString());

        SetDataFor(UserDataEnum.Hero2Level, myData.Hero2Level.ToString());
        SetDataFor(UserDataEnum.Hero2Row, myData.Hero2Row.ToString());
        SetDataFor(UserDataEnum.Hero2Wins, myData.Hero2Wins.ToString());
        SetDataFor(UserDataEnum.Hero2Loses, myData.Hero2Loses.ToString());

        SetDataFor(UserDataEnum.Hero3Level, myData.Hero3Level.ToString());
        SetDataFor(UserDataEnum.Hero3Row, myData.Hero3Row.ToString());
        SetDataFor(UserDataEnum.Hero3Wins, myData.Hero3Wins.ToString());
        SetDataFor(UserDataEnum.Hero3Loses, myData.Hero3Loses.ToString());

        SetDataFor(UserDataEnum.Hero4Level, myData.Hero4Level.ToString());
        SetDataFor(UserDataEnum.Hero4Row, myData.Hero4Row.ToString());
        SetDataFor(UserDataEnum.Hero4Wins, myData.Hero4Wins.ToString());
        SetDataFor(UserDataEnum.Hero4Loses, myData.Hero4Loses.ToString());

        SendToPlayfab();
    }

    public void UpdateLeaderboardStats()
    {
        if (!hasConnected)
        {
            return;
        }
        int totalLevel = GetTotalLevel();
        var request = new UpdatePlayerStatisticsRequest();
        request.Statistics = new List<StatisticUpdate>()
        {
            new StatisticUpdate { StatisticName = "TopPlayers", Version = 0, Value = totalLevel }
        };
        PlayFabClientAPI.UpdatePlayerStatistics(request, result => { Debug.Log("Complete"); }, error => { Debug.Log(error.GenerateErrorReport()); });
    }

    public void SetAroundYouLeaderboard()
    {
        if (!hasConnected)
        {
            return;
        }
        PlayFabClientAPI.GetLeaderboardAroundPlayer(new GetLeaderboardAroundPlayerRequest { StatisticName = "TopPlayers", MaxResultsCount = 10, PlayFabId = this.PlayFabID }, result => OnLeaderboardAroundYouLoaded(result, this.PlayFabID), OnPlayFabError);
    }

    public void SetTop10Leaderboard()
    {
        if (!hasConnected)
        {
            return;
        }
        PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest { StatisticName = "TopPlayers", MaxResultsCount = 10, StartPosition = 0 }, result => OnLeaderboardTop10Loaded(result, this.PlayFabID), OnPlayFabError);
    }



    private void OnLeaderboardAroundYouLoaded(GetLeaderboardAroundPlayerResult leaderboard, string currentPlayerId)
    {
        string leaderboardString = "";
        for (int i = 0; i < leaderboard.Leaderboard.Count; ++i)
        {
            string name = leaderboard.Leaderboard[i].DisplayName;
            if (name == null)
            {
                name = "Guest";
            }

            string playerString;

            playerString = (leaderboard.Leaderboard[i].Position + 1) + ". " + name + "  " + leaderboard.Leaderboard[i].StatValue;
            leaderboardString += playerString + "\n";
        }

        LeaderboardWindow.instance.AroundYoutText.text = leaderboardString;

    }

    private void OnLeaderboardTop10Loaded(GetLeaderboardResult leaderboard, string currentPlayerId)
    {
        string leaderboardString = "";
        for (int i = 0; i < leaderboard.Leaderboard.Count; ++i)
        {
            string name = leaderboard.Leaderboard[i].DisplayName;
            if (name == null)
            {
                name = "Guest";
            }

            string playerString;
            playerString = (leaderboard.Leaderboard[i].Position + 1) + ". " + name + "  " + leaderboard.Leaderboard[i].StatValue;
            leaderboardString += playerString + "\n";
        }

        LeaderboardWindow.instance.Top10Text.text = leaderboardString;
    }



    public void OnPlayFabError(PlayFabError obj)
    {
        Debug.Log(obj.GenerateErrorReport());
    }
}
