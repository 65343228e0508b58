/*
 * Holds the fixed data for one album entry: its kind, its position index, the background and
 * detail sprite names, and the key used to look up its title.
 */
using UnityEngine;

public class AlbumBase
{
    public enum KIND
    {
        BOSS1 = 1,
        BOSS2 = 2,
        BOSS3 = 3,
        BOSS4 = 4,
        BOSS5 = 5,
        BUILD1 = 6,
        BUILD2 = 7,
        BUILD3 = 8,
        BUILD4 = 9,
        BUILD5 = 10,
        BUILD6 = 11,
        BUILD7 = 12,
        BUILD8 = 13,
        BUILD9 = 14,
        BUILD10 = 15,
        CAT5 = 16,
        RICH = 17,
        THIEF = 18,
        CAT10 = 19,
        COMBO100 = 20,
        COMBO500 = 21,
        COMBO1000 = 22,
        SPACE1 = 23,
        SPACE2 = 24,
        SPACE3 = 25,
        SPACE4 = 26,
        SPACE5 = 27,
        SPACE6 = 28,
        SPACE7 = 29,
        SPACE8 = 30,
        SPACE9 = 31,
        SPACE10 = 32,
        SPACE11 = 33,
        SPACE12 = 34,
        SPACE13 = 35,
        SPACE14 = 36,
        SPACE15 = 37,
        BUILD11 = 38,
        BUILD12 = 39,
        BUILD13 = 40,
        BUILD14 = 41,
        BUILD15 = 42,
        BUILD16 = 43,
        COSTUME10 = 44,
    }

    public KIND kind;
    public int ID;
    public int index;
    public string bgName;
    public string detailName;
    public string titleKey;

    /// <summary>
    /// The id sets both ID and kind, while code sets index separately, so index need not match the
    /// id.
    /// </summary>
    public AlbumBase(int id,int code,string spriteName,string subSpriteName,string nameKey)
    {
        this.ID = id;
        this.index = code;
        // The kind is cast straight from the id, so an id of 6 gives BUILD1 and 44 gives
        // COSTUME10; an id outside 1 to 44 does not throw but yields an unnamed enum value.
        this.kind = (KIND)id;
        this.bgName = spriteName;
        this.detailName = subSpriteName;
        this.titleKey = nameKey;
    }
}
