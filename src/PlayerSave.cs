/*
 * Keeps the player's progress in PlayerPrefs: role, gun and level choice, score, music flag,
 * per-level star data, gun levels, prop counts and a rocket flag. GetPlayerData loads the plain
 * values into fields and first writes defaults through ResetPlayerData when "IfFirst" reads 0;
 * SaveSelect, SaveScore and LevelComplete write fields back. Gun, prop and rocket states are
 * 14-digit strings in which a digit at a fixed position tells where the meaningful digit sits, and
 * every other digit is random. The Check and Get methods read these strings, and the Unlock,
 * LevelUp, Use and Get methods rebuild them through RandomStr. The fields sign, num, char_1,
 * char_2, charStr and charIndex are scratch shared by all of these methods, so their values only
 * hold until the next call.
 */
using UnityEngine;

public class PlayerSave
{
    /// <summary>
    /// Set from the stored "IfFirst" value: true while it is 1, which ResetPlayerData writes, and
    /// false when it is above 1.
    /// </summary>
    public bool IfFirstGame;
    public string GunStateStr;
    public string PropStateStr;
    public string RocketStateStr;
    
    public int RoleSelect;
    public int GunSelect;
    public int LevelSelect;
    
    /// <summary>
    /// One character per level, 80 in all. LevelComplete reads each one as a digit holding the best
    /// star count and turns a following '8' into '0'. GetNextLevel picks the first '0'.
    /// </summary>
    public char[] LevelData;
    
    public int Score;
    
    /// <summary>
    /// Working values for encoding and decoding. UnlockGun, LevelUpGun and LevelComplete declare a
    /// local sign that hides this field.
    /// </summary>
    private int sign = 0;
    private int num = 0;
    private char char_1 = '0';
    private char char_2 = '0';
    private char[] charStr;
    private int charIndex = 0;
    
    
    public bool ifPlayMusic;
    
    public void GetPlayerData()
    {
        // GetInt returns 0 for a missing key, so a fresh install resets first. ResetPlayerData
        // stores IfFirst = 1, so the recursive call takes the else branch and recurses only once.
        if(PlayerPrefs.GetInt("IfFirst") == 0)
        {
            ResetPlayerData();
            GetPlayerData();
        }
        else
        {
            if(PlayerPrefs.GetInt("IfFirst") > 1)
            {
                IfFirstGame = false;
            }
            else
            {
                IfFirstGame = true;
            }
            
            RoleSelect = PlayerPrefs.GetInt("RoleSelect");
            // A stored role outside 0..3 falls back to 0. Guns below use 0..4 the same way.
            if((RoleSelect < 0) || (RoleSelect > 3))
            {
                RoleSelect = 0;                
            }
            
            GunSelect = PlayerPrefs.GetInt("GunSelect");
            if((GunSelect < 0) || (GunSelect > 4))
            {
                GunSelect = 0;                
            }
            
            Score = PlayerPrefs.GetInt("Score");
            // Clamped to 0..99999999, the same range SaveScore writes.
            if(Score > 99999999)
            {
                Score = 99999999;   
            }
            else
            {
                if(Score < 0)
                {
                    Score = 0;
                }
            }
            
            LevelData = new char[80];
            // ToCharArray(0,80) needs the stored string to hold at least 80 characters;
            // ResetPlayerData writes exactly that many.
            LevelData = PlayerPrefs.GetString("LevelData").ToCharArray(0,80);
            LevelSelect = PlayerPrefs.GetInt("LevelSelect");
            
            // A stored 0 means music off; any other value means on.
            if(PlayerPrefs.GetInt("Music") == 0)
            {
                ifPlayMusic = false;
            }
            else
            {
                ifPlayMusic = true;
            }
        }
    }
    
    /// <summary>
    /// Writes only the three selection fields. Score and level data have their own savers.
    /// </summary>
    public void SaveSelect()
    {
        PlayerPrefs.SetInt("RoleSelect",RoleSelect);
        PlayerPrefs.SetInt("GunSelect",GunSelect);
        PlayerPrefs.SetInt("LevelSelect",LevelSelect);
    }
    
    /// <summary>
    /// DeleteAll removes every PlayerPrefs key of the app before the defaults are written: score
    /// 1000, music on, all selections 0, encoded strings for five guns, four props and the rocket,
    /// and a level string of '0' followed by '8's, so GetNextLevel starts at level 0.
    /// </summary>
    public void ResetPlayerData()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("IfFirst",1);
        PlayerPrefs.SetString("Gun1","08841717174615");
        PlayerPrefs.SetString("Gun2","35698065834222");
        PlayerPrefs.SetString("Gun3","93301626191084");
        PlayerPrefs.SetString("Gun4","65698093093840");
        PlayerPrefs.SetString("Gun5","44680303474324");
        PlayerPrefs.SetString("Help1","37757611778915");
        PlayerPrefs.SetString("Help2","29592788619674");
        PlayerPrefs.SetString("Help3","39258694312269");
        PlayerPrefs.SetString("Help4","37156521842090");
        PlayerPrefs.SetString("Rocket","28740756382541");
        PlayerPrefs.SetInt("RoleSelect",0);
        PlayerPrefs.SetInt("GunSelect",0);
        PlayerPrefs.SetInt("Score",1000);
        PlayerPrefs.SetInt("LevelSelect",0);
        PlayerPrefs.SetInt("Music",1);
        PlayerPrefs.SetString("LevelData","08888888888888888888888888888888888888888888888888888888888888888888888888888888");
    }
    
    
    /// <summary>
    /// The digit at index 1 names the index of the state digit. For example, '5' at index 1 and '3'
    /// at index 5 give state 3. A missing key gives an empty string, and any length other than 14
    /// gives 0.
    /// </summary>
    public int CheckGunState(int gunIndex)
    {
        GunStateStr = PlayerPrefs.GetString("Gun"+(gunIndex+1));
        if(GunStateStr.Length == 14)
        {
            sign = int.Parse(GunStateStr[1].ToString());
            sign = int.Parse(GunStateStr[sign].ToString());
            return sign;
        }
        else
        {
            return 0;
        }
    }
    
    /// <summary>
    /// Only a gun in state 0 can be unlocked. The new string holds '1' at a random index from 3 to
    /// 9 (the integer Random.Range excludes its max), so the pointer at index 1 is never
    /// overwritten.
    /// </summary>
    public bool UnlockGun(int gunIndex)
    {
        int sign = CheckGunState(gunIndex);
        if(sign == 0)
        {
            RandomStr();
            charIndex = Random.Range(3,10);
            charStr[charIndex] = '1';
            charStr[1] = charIndex.ToString()[0];
            GunStateStr = new string(charStr);
            PlayerPrefs.SetString("Gun"+(gunIndex+1).ToString(),GunStateStr);
            return true;
        }
        else
        {
            return false;
        }
    }
    
    /// <summary>
    /// Only states 1 to 4 go up by one, so 5 is the top. Locked (0) or maxed guns return false and
    /// keep their string. For example, state 4 is rewritten as '5'.
    /// </summary>
    public bool LevelUpGun(int gunIndex)
    {
        int sign = CheckGunState(gunIndex);
        if((sign>0)&&(sign<=4))
        {
            sign += 1;
            RandomStr();
            charIndex = Random.Range(3,10);
            charStr[charIndex] = sign.ToString()[0];
            charStr[1] = charIndex.ToString()[0];
            GunStateStr = new string(charStr);
            PlayerPrefs.SetString("Gun"+(gunIndex+1).ToString(),GunStateStr);
            return true;
        }
        else
        {
            return false;
        }
    }   
    
    /// <summary>
    /// Gives the price of the next upgrade as a per-gun base times the current state: 1000, 1200,
    /// 1500, 800 and 1000 for guns 0 to 4. For example, gun 2 at state 3 costs 4500. State 0 gives
    /// 0, and state 5 gives -1, matching LevelUpGun's refusal. Other indexes give 0.
    /// </summary>
    public int GetGunUpCost(int upGunIndex)
    {
        int cost = 0;
        switch(upGunIndex)
        {
        case 0:
            switch(CheckGunState(upGunIndex))
            {
            case 0:
                cost = 0;
                break;
            case 1:
                cost = 1000;
                break;
            case 2:
                cost = 2000;
                break;
            case 3:
                cost = 3000;
                break;
            case 4:
                cost = 4000;
                break;
            case 5:
                cost = -1;
                break;
            }
            break;
        case 1:
            switch(CheckGunState(upGunIndex))
            {
            case 0:
                cost = 0;
                break;
            case 1:
                cost = 1200;
                break;
            case 2:
                cost = 2400;
                break;
            case 3:
                cost = 3600;
                break;
            case 4:
                cost = 4800;
                break;
            case 5:
                cost = -1;
                break;
            }
            break;
        case 2:
            switch(CheckGunState(upGunIndex))
            {
            case 0:
                cost = 0;
                break;
            case 1:
                cost = 1500;
                break;
            case 2:
                cost = 3000;
                break;
            case 3:
                cost = 4500;
                break;
            case 4:
                cost = 6000;
                break;
            case 5:
                cost = -1;
                break;
            }
            break;
        case 3:
            switch(CheckGunState(upGunIndex))
            {
            case 0:
                cost = 0;
                break;
            case 1:
                cost = 800;
                break;
            case 2:
                cost = 1600;
                break;
            case 3:
                cost = 2400;
                break;
            case 4:
                cost = 3200;
                break;
            case 5:
                cost = -1;
                break;
            }
            break;
        case 4:
            switch(CheckGunState(upGunIndex))
            {
            case 0:
                cost = 0;
                break;
            case 1:
                cost = 1000;
                break;
            case 2:
                cost = 2000;
                break;
            case 3:
                cost = 3000;
                break;
            case 4:
                cost = 4000;
                break;
            case 5:
                cost = -1;
                break;
            }
            break;
        }
        return cost;
    }
    
    
    public bool UnlockRocket()
    {
        // CheckRocketState also reloads RocketStateStr, which the length check below depends on.
        if(CheckRocketState()==true)
        {
            return false;
        }
        if(RocketStateStr.Length == 14)
        {
            RandomStr();
            charIndex = Random.Range(3,10);
            charStr[charIndex] = '1';
            // The rocket keeps its pointer at index 2, not index 1 as the gun strings do.
            charStr[2] = charIndex.ToString()[0];
            RocketStateStr = new string(charStr);
            PlayerPrefs.SetString("Rocket",RocketStateStr);
            return true;
        }
        else
        {
            return false;
        }
    }
    
    /// <summary>
    /// Returns true only when the digit at the index named by position 2 is 1. Wrong length or a
    /// missing key gives false.
    /// </summary>
    public bool CheckRocketState()
    {
        RocketStateStr = PlayerPrefs.GetString("Rocket");
        if(RocketStateStr.Length == 14)
        {
            sign = int.Parse(RocketStateStr[2].ToString());
            sign = int.Parse(RocketStateStr[sign].ToString());
            if(sign == 1)
            {
                return true;
            }                
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    
    
    /// <summary>
    /// Index 0 points to the units digit and index 1 to the tens digit. For example, '3' at 0, '7'
    /// at 1, '4' at 3 and '2' at 7 give 4 + 2*10 = 24. The result ranges from 0 to 99.
    /// </summary>
    public int GetPropCount(int propIndex)
    {
        PropStateStr = PlayerPrefs.GetString("Help"+(propIndex+1));
        if(PropStateStr.Length == 14)
        {
            sign = int.Parse(PropStateStr[0].ToString());
            num = int.Parse(PropStateStr[sign].ToString());
            sign = int.Parse(PropStateStr[1].ToString());
            num += (int.Parse(PropStateStr[sign].ToString())*10);
            return num;
        }
        else
        {
            return 0;
        } 
    }
    
    /// <summary>
    /// Returns the count after one use, or -1 with the string unchanged when none are left. For
    /// example, 10 becomes 9, stored with tens '0' and units '9'.
    /// </summary>
    public int UseProp(int propIndex)
    {
        num = GetPropCount(propIndex);
        if(num > 0)
        {
            num -= 1;
            if(num < 10)
            {
                char_1 = '0';
                char_2 = num.ToString()[0];
            }
            else
            {
                char_1 = num.ToString()[0];
                char_2 = num.ToString()[1];
            }
            RandomStr();
            // Units go to index 2 to 5 and tens to index 6 to 9. The ranges are disjoint, so the
            // two digits never overwrite each other or the pointers at 0 and 1.
            charIndex = Random.Range(2,6);
            charStr[charIndex] = char_2;
            charStr[0] = charIndex.ToString()[0];
            charIndex = Random.Range(6,10);
            charStr[charIndex] = char_1;
            charStr[1] = charIndex.ToString()[0];
            PropStateStr = new string(charStr);
            PlayerPrefs.SetString("Help"+(propIndex+1).ToString(),PropStateStr);
            return num;
        }
        else
        {
            return -1;
        }
    }
    
    /// <summary>
    /// Adds getNum, caps the result at 99 so it fits two digits, and stores and returns it.
    /// </summary>
    public int GetProp(int propIndex, int getNum)
    {
        num = GetPropCount(propIndex);
        num += getNum;
        if(num > 99)
        {
            num = 99;
        }
        if(num < 10)
        {
            char_1 = '0';
            char_2 = num.ToString()[0];
        }
        else
        {
            char_1 = num.ToString()[0];
            char_2 = num.ToString()[1];
        }
        RandomStr();
        charIndex = Random.Range(2,6);
        charStr[charIndex] = char_2;
        charStr[0] = charIndex.ToString()[0];
        charIndex = Random.Range(6,10);
        charStr[charIndex] = char_1;
        charStr[1] = charIndex.ToString()[0];
        PropStateStr = new string(charStr);
        PlayerPrefs.SetString("Help"+(propIndex+1).ToString(),PropStateStr);
        return num;
    }
    
    
    public void SaveScore()
    {
        if(Score > 99999999)
        {
            Score = 99999999;   
        }
        else
        {
            if(Score < 0)
            {
                Score = 0;
            }
        }
        PlayerPrefs.SetInt("Score",Score);
    }
    
    
    
    /// <summary>
    /// If no entry is '0', LevelSelect keeps its previous value. LevelData must already be loaded
    /// by GetPlayerData.
    /// </summary>
    public void GetNextLevel()
    {        
        for(int index = 0; index < 80; index++)
        {
            if(LevelData[index] == '0')
            {
                LevelSelect = index;
                return;
            }
        }
    }
    
    /// <summary>
    /// Keeps the higher of the stored and new star counts. Only the first character of star is
    /// stored, so star is expected to be 0 to 9.
    /// </summary>
    public void LevelComplete(int star)
    {
        int sign = int.Parse(LevelData[LevelSelect].ToString());
        if(sign < star)
        {
            LevelData[LevelSelect] = star.ToString()[0];
        }
        
        // Level 79 is the last, so it opens nothing. The whole string is then saved.
        if(LevelSelect < 79)
        {
            if(LevelData[LevelSelect+1] == '8')
            {
            	LevelData[LevelSelect+1] = '0';
            }	
        }
        PlayerPrefs.SetString("LevelData",new string(LevelData));
    }
    
    
    
    /// <summary>
    /// Builds a fresh 14-character array of random digits, each from 0 to 9. Callers then overwrite
    /// the positions they need.
    /// </summary>
    private void RandomStr()
    {
        charStr = new char[14];
        for(int index = 0; index < 14; index++)
        { 
            charStr[index] = Random.Range(0,10).ToString()[0];
        }
    }
}
