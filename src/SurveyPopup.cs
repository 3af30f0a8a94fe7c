/*
 * Collects gender, age band and play frequency and sends them to the lobby server as three ints.
 * Submit is enabled only when exactly one gender toggle is on and both lists have a value;
 * OnEnable clears all choices. SubmitAux re-checks, maps the list strings to enum values and sends
 * them. On success it backs up and refreshes the local player and lobby GUI before closing. A
 * false result shows SURVEY_ERROR, and a server error goes to NotificationPopup.PopupAndQuit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SurveyPopup : UIPopupBase
{
    public UIToggle maleCheck;
    public UIToggle femaleCheck;

    public UIPopupList ageList;
    public UIPopupList frequencyList;

    public UIButton submitBtn;

    /// <summary>
    /// Raw values from the popup lists; an empty string means nothing is chosen yet.
    /// </summary>
    string selectAge = string.Empty;
    string selectFrequency = string.Empty;

    
    enum GENDER
    {
        NONE = 0,
        MALE = 1,
        FEMALE = 2
    }

    enum AGE_TYPE
    {
        NONE = 0,
        AGE_TYPE_1 = 1,
        AGE_TYPE_2 = 2,
        AGE_TYPE_3 = 3,
        AGE_TYPE_4 = 4,
        AGE_TYPE_5 = 5,
        AGE_TYPE_6 = 6
    }

    enum FREQUENCY_TYPE
    {
        NONE = 0,
        FREQUENCY_TYPE_1 = 1,
        FREQUENCY_TYPE_2 = 2,
        FREQUENCY_TYPE_3 = 3,
        FREQUENCY_TYPE_4 = 4,
        FREQUENCY_TYPE_5 = 5
    }

    void OnEnable()
    {
        maleCheck.value = false;
        femaleCheck.value = false;

        selectAge = selectFrequency = string.Empty;

        submitBtn.isEnabled = false;
    }

    void Start()
    {
        // Recomputes the button state after OnEnable has cleared the choices.
        ActivateSubmitButton();
    }

    public IEnumerator OpenWaitClosePopup()
    {
        // Checks once per frame and opens only after the popup manager reports no open popups.
        while (manager.PopupCount() > 0)
        {
            yield return null;
        }

        Open();
    }

    public void Submit()
    {
        StartCoroutine(SubmitAux());
    }

    public System.Collections.IEnumerator SubmitAux()
    {
        // Applies the same rule as ActivateSubmitButton; equal toggle values mean both on or both
        // off.
        if(maleCheck.value == femaleCheck.value || selectAge.Equals(string.Empty) || selectFrequency.Equals(string.Empty))
        {
            yield break;
        }

        // After the check exactly one toggle is on, so gender is never NONE here.
        var gender = maleCheck.value == true ? GENDER.MALE : GENDER.FEMALE;
        var age = AGE_TYPE.NONE;
        var frequency = FREQUENCY_TYPE.NONE;

        // Any string other than the six listed keeps age at NONE, which stops the submit below;
        // frequency works the same way.
        switch (selectAge)
        {
            case "AGE_TYPE_1":
                age = AGE_TYPE.AGE_TYPE_1;
                break;
            case "AGE_TYPE_2":
                age = AGE_TYPE.AGE_TYPE_2;
                break;
            case "AGE_TYPE_3":
                age = AGE_TYPE.AGE_TYPE_3;
                break;
            case "AGE_TYPE_4":
                age = AGE_TYPE.AGE_TYPE_4;
                break;
            case "AGE_TYPE_5":
                age = AGE_TYPE.AGE_TYPE_5;
                break;
            case "AGE_TYPE_6":
                age = AGE_TYPE.AGE_TYPE_6;
                break;
        }

        switch (selectFrequency)
        {
            case "FREQUENCY_TYPE_1":
                frequency = FREQUENCY_TYPE.FREQUENCY_TYPE_1;
                break;
            case "FREQUENCY_TYPE_2":
                frequency = FREQUENCY_TYPE.FREQUENCY_TYPE_2;
                break;
            case "FREQUENCY_TYPE_3":
                frequency = FREQUENCY_TYPE.FREQUENCY_TYPE_3;
                break;
            case "FREQUENCY_TYPE_4":
                frequency = FREQUENCY_TYPE.FREQUENCY_TYPE_4;
                break;
            case "FREQUENCY_TYPE_5":
                frequency = FREQUENCY_TYPE.FREQUENCY_TYPE_5;
                break;
            default:
                break;
        }

        //1이 남자 2가 여자
        if(gender == GENDER.NONE || age == AGE_TYPE.NONE || frequency == FREQUENCY_TYPE.NONE)
        { 
            yield break;
        }


        // Defaults to true and is replaced only by the value the success callback reports.
        bool resultSurvey = true;
        //성별 / 나이대 / 실행빈도 (ex) 1 / 2 / 3)
        List<int> up_data = new List<int>();
        // Order is gender, age, frequency, each as its enum's number; female, age band 2 and
        // frequency 3 send 2, 2, 3.
        up_data.Add((int)gender);
        up_data.Add((int)age);
        up_data.Add((int)frequency);


        yield return GameServerManager.lobbyServer.Survey(up_data, (result) =>
         {
             resultSurvey = result;
         }, OnError);
        
        if(resultSurvey == true)
        {
            PassiveSingleton<LocalPlayerController>.Instance.DataBackup();
            yield return PassiveSingleton<LocalPlayerController>.Instance.Refresh();
            GenericSingleton<LobbyGUIManager>.Instance.Refresh();
        }
        else
        {
            GenericSingleton<LobbyGUIManager>.Instance.PopupNotification("SURVEY_ERROR");
        }

        // Closes after both a true and a false result.
        Close();
    }

    private static void OnError(GameServerError error)
    {
        NotificationPopup.PopupAndQuit(error.ToString());
    }

    public void SelectCheckbox(UIToggle checkbox)
    {
        // Turning one toggle on turns the other off; turning one off leaves both off, which
        // disables submit.
        if (checkbox.value)
        {
            if (checkbox == maleCheck)
            {
                femaleCheck.value = false;
            }
            else if (checkbox == femaleCheck)
            {
                maleCheck.value = false;
            }
        }
        ActivateSubmitButton();
    }

    public void SelectAgePopupList()
    {
        selectAge = ageList.value;
        ActivateSubmitButton();
    }

    public void SelectFrequencyPopupLIst()
    {
        selectFrequency = frequencyList.value;
        ActivateSubmitButton();
    }

    void ActivateSubmitButton()
    {
        if (maleCheck.value == femaleCheck.value || selectAge.Equals(string.Empty) || selectFrequency.Equals(string.Empty))
            submitBtn.isEnabled = false;
        else
            submitBtn.isEnabled = true;
    }
}
