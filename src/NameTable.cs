/*
 * Maps an integer key to a string and pushes it to the UI through presenter. On first use, Set
 * fills four built-in lists and, for any nameType but NONE, replaces the inspector table with one
 * of them. It then looks the key up and passes the value to the presenter, optionally localized
 * with line breaks flattened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NameTable : MonoBehaviour
{
    /// <summary>
    /// PresentSprite.cs, PresentLabel.cs를 통해 값을 UI에 표시한다.
    /// 이 값은 Prefab상에서 수정할 수 있도록, 공개된 변수이다.
    /// </summary>
    public PresentStringValue presenter;

    /// <summary>
    /// Edited in the inspector, but used as-is only when nameType is NONE; otherwise Init
    /// overwrites the reference with a built-in list.
    /// </summary>
    [SerializeField]
    private List<Record> table;

    /// <summary>
    /// Chooses which built-in list Init installs; NONE keeps the serialized table.
    /// </summary>
    public NAMETYPE nameType;

    /// <summary>
    /// Set runs Init only while this is false, so the lists are filled once per instance.
    /// </summary>
    private bool isInit = false;

    /// <summary>
    /// The four built-in lists hold the same 21 keys and differ only in their values: the key as
    /// text, the key plus "_d", a name, and that name prefixed with "Desc : ".
    /// </summary>
    private List<Record> cardIcon = new List<Record>();
    private List<Record> cardIconDisable = new List<Record>();
    private List<Record> cardLocal = new List<Record>();
    private List<Record> cardExplanationLocal = new List<Record>();

    /// <summary>
    /// When true, Set treats the looked-up value as a Localization key and replaces each newline in
    /// the result with " - ". When false, the raw value goes straight to the presenter.
    /// </summary>
    public bool ignoreLine = false;

    [Serializable]
    public struct Record
    {
        public int key;
        public string value;

        public Record(int key, string value)
        {
            this.key = key;
            this.value = value;
        }
    }

    /// <summary>
    /// Selects a built-in list in Init; NONE is 0 and the other values count up from 1.
    /// </summary>
    public enum NAMETYPE
    {
        NONE = 0,
        CARD_ICON,
        CARD_ICON_DISABLE,
        CARD_LOCAL,
        CARD_EXPLANATION,
    }

    /// <summary>
    /// MonoBehaviour.Awake()는 Reflection시 호출되지 않는 것 같음.
    /// 내가 못 본 건데 Unity의 버그겠지.
    /// </summary>
    public void Set(int key)
    {
        // Builds the lists on the first call, so table has already been swapped before GetValue
        // reads it.
        if (isInit == false)
        {
            Init();
        }

        if (ignoreLine)
        {
            // Example: with CARD_LOCAL and key 1100008, GetValue gives "Bee_Hammer", which is then
            // localized, and any "\n" in the result becomes " - ".
            presenter.Invoke(Localization.Get(GetValue(key)).Replace("\n" , " - "));
        }
        else
        {
            presenter.Invoke(GetValue(key));
        }
    }

    /// <summary>
    /// Linear search for the first record with the key, so later duplicates are never reached. A
    /// miss returns the key as decimal text; for example, 1100011 gives "1100011", so the UI shows
    /// the number rather than nothing.
    /// </summary>
    private string GetValue(int key)
    {
        int index = table.FindIndex((record) =>
        {
            return record.key == key;
        });

        if (index < 0)
            return key.ToString();
        else
            return table[index].value;
    }

    /// <summary>
    /// Adds all 84 records, which Set allows only once. The switch then points table at one list
    /// and leaves the serialized list in place for NONE or any value not handled.
    /// </summary>
    private void Init()
    {
        #region Init one
        cardIcon.Add(new Record(1100003, "1100003"));
        cardIcon.Add(new Record(1100004, "1100004"));
        cardIcon.Add(new Record(1100005, "1100005"));
        cardIcon.Add(new Record(1100006, "1100006"));
        cardIcon.Add(new Record(1100007, "1100007"));
        cardIcon.Add(new Record(1100008, "1100008"));
        cardIcon.Add(new Record(1100009, "1100009"));
        cardIcon.Add(new Record(1100010, "1100010"));
        cardIcon.Add(new Record(1100013, "1100013"));
        cardIcon.Add(new Record(1100014, "1100014"));
        cardIcon.Add(new Record(1100015, "1100015"));
        cardIcon.Add(new Record(1100016, "1100016"));
        cardIcon.Add(new Record(1100017, "1100017"));
        cardIcon.Add(new Record(1100018, "1100018"));
        cardIcon.Add(new Record(1100019, "1100019"));
        cardIcon.Add(new Record(1100020, "1100020"));
        cardIcon.Add(new Record(1100021, "1100021"));
        cardIcon.Add(new Record(1100022, "1100022"));
        cardIcon.Add(new Record(1100023, "1100023"));
        cardIcon.Add(new Record(1100026, "1100026"));
        cardIcon.Add(new Record(1100027, "1100027"));
        #endregion
        #region Init two
        cardIconDisable.Add(new Record(1100003, "1100003_d"));
        cardIconDisable.Add(new Record(1100004, "1100004_d"));
        cardIconDisable.Add(new Record(1100005, "1100005_d"));
        cardIconDisable.Add(new Record(1100006, "1100006_d"));
        cardIconDisable.Add(new Record(1100007, "1100007_d"));
        cardIconDisable.Add(new Record(1100008, "1100008_d"));
        cardIconDisable.Add(new Record(1100009, "1100009_d"));
        cardIconDisable.Add(new Record(1100010, "1100010_d"));
        cardIconDisable.Add(new Record(1100013, "1100013_d"));
        cardIconDisable.Add(new Record(1100014, "1100014_d"));
        cardIconDisable.Add(new Record(1100015, "1100015_d"));
        cardIconDisable.Add(new Record(1100016, "1100016_d"));
        cardIconDisable.Add(new Record(1100017, "1100017_d"));
        cardIconDisable.Add(new Record(1100018, "1100018_d"));
        cardIconDisable.Add(new Record(1100019, "1100019_d"));
        cardIconDisable.Add(new Record(1100020, "1100020_d"));
        cardIconDisable.Add(new Record(1100021, "1100021_d"));
        cardIconDisable.Add(new Record(1100022, "1100022_d"));
        cardIconDisable.Add(new Record(1100023, "1100023_d"));
        cardIconDisable.Add(new Record(1100026, "1100026_d"));
        cardIconDisable.Add(new Record(1100027, "1100027_d"));
        #endregion
        #region Init tree
        // Values in this list are names; with ignoreLine on they are used as Localization keys.
        cardLocal.Add(new Record(1100003, "HBeam"));
        cardLocal.Add(new Record(1100004, "VBeam"));
        cardLocal.Add(new Record(1100005, "CBeam"));
        cardLocal.Add(new Record(1100006, "DBomb"));
        cardLocal.Add(new Record(1100007, "Bomb"));
        cardLocal.Add(new Record(1100008, "Bee_Hammer"));
        cardLocal.Add(new Record(1100009, "Bee_Eraser"));
        cardLocal.Add(new Record(1100010, "Bee"));
        cardLocal.Add(new Record(1100013, "Stone"));
        cardLocal.Add(new Record(1100014, "Butterfly_HBeam"));
        cardLocal.Add(new Record(1100015, "Bird_HBeam"));
        cardLocal.Add(new Record(1100016, "Butterfly_VBeam"));
        cardLocal.Add(new Record(1100017, "Bird_VBeam"));
        cardLocal.Add(new Record(1100018, "Butterfly_Bomb"));
        cardLocal.Add(new Record(1100019, "Bird_Bomb"));
        cardLocal.Add(new Record(1100020, "Butterfly_DBomb"));
        cardLocal.Add(new Record(1100021, "Bird_DBomb"));
        cardLocal.Add(new Record(1100022, "Butterfly_CBeam"));
        cardLocal.Add(new Record(1100023, "Bird_CBeam"));
        cardLocal.Add(new Record(1100026, "Bee_Bomb"));
        cardLocal.Add(new Record(1100027, "Bird_Assassin"));
        #endregion
        #region Init four
        // Each value is the matching name from the list above, prefixed with "Desc : ".
        cardExplanationLocal.Add(new Record(1100003, "Desc : HBeam"));
        cardExplanationLocal.Add(new Record(1100004, "Desc : VBeam"));
        cardExplanationLocal.Add(new Record(1100005, "Desc : CBeam"));
        cardExplanationLocal.Add(new Record(1100006, "Desc : DBomb"));
        cardExplanationLocal.Add(new Record(1100007, "Desc : Bomb"));
        cardExplanationLocal.Add(new Record(1100008, "Desc : Bee_Hammer"));
        cardExplanationLocal.Add(new Record(1100009, "Desc : Bee_Eraser"));
        cardExplanationLocal.Add(new Record(1100010, "Desc : Bee"));
        cardExplanationLocal.Add(new Record(1100013, "Desc : Stone"));
        cardExplanationLocal.Add(new Record(1100014, "Desc : Butterfly_HBeam"));
        cardExplanationLocal.Add(new Record(1100015, "Desc : Bird_HBeam"));
        cardExplanationLocal.Add(new Record(1100016, "Desc : Butterfly_VBeam"));
        cardExplanationLocal.Add(new Record(1100017, "Desc : Bird_VBeam"));
        cardExplanationLocal.Add(new Record(1100018, "Desc : Butterfly_Bomb"));
        cardExplanationLocal.Add(new Record(1100019, "Desc : Bird_Bomb"));
        cardExplanationLocal.Add(new Record(1100020, "Desc : Butterfly_DBomb"));
        cardExplanationLocal.Add(new Record(1100021, "Desc : Bird_DBomb"));
        cardExplanationLocal.Add(new Record(1100022, "Desc : Butterfly_CBeam"));
        cardExplanationLocal.Add(new Record(1100023, "Desc : Bird_CBeam"));
        cardExplanationLocal.Add(new Record(1100026, "Desc : Bee_Bomb"));
        cardExplanationLocal.Add(new Record(1100027, "Desc : Bird_Assassin"));
        #endregion
        switch (nameType)
        {
            case NAMETYPE.CARD_ICON:
                table = cardIcon;
                break;
            case NAMETYPE.CARD_ICON_DISABLE:
                table = cardIconDisable;
                break;
            case NAMETYPE.CARD_LOCAL:
                table = cardLocal;
                break;
            case NAMETYPE.CARD_EXPLANATION:
                table = cardExplanationLocal;
                break;
        }

        // Set only after table is assigned, so a later Set skips straight to the lookup.
        isInit = true;
    }
}
