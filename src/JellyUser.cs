/*
 * Holds a user's profile data: email, nickname, avatar index, a numeric tag suffix and four named
 * stone loadouts. Each loadout is stored as a comma-separated list of stone numbers. Loadouts
 * convert between strings like "1,2,3,4" and StoneType arrays, and all of them serialize together
 * as one JSON array. The number id comes from a hash of a user id and is stepped on each later
 * regeneration, gaining digits after repeated calls.
 */
using System;
using Firebase.Auth;
using UnityEngine;

[Serializable]
public class JellyUserLoadout
{
  public string name = "LoadoutName";
  public string loadout = "1,2,3,4";

  public JellyUserLoadout() { }

  public JellyUserLoadout(string name, string loadout)
  {
    // Empty arguments fall back to the same defaults as the field initializers.
    this.name = name.Length > 0 ? name : "LoadoutName";
    this.loadout = loadout.Length > 0 ? loadout : "1,2,3,4";
  }

  public override bool Equals(object obj)
  {
    // Requires the exact type, so a subclass instance never compares equal.
    if (obj != null && obj.GetType().Equals(typeof(JellyUserLoadout)))
    {
      JellyUserLoadout jls = (JellyUserLoadout)obj;
      return this.name == jls.name &&
             this.loadout == jls.loadout;
    }

    return false;
  }

  public override int GetHashCode()
  {
    return name.GetHashCode() + 31 * loadout.GetHashCode();
  }

  public static bool operator ==(JellyUserLoadout left, JellyUserLoadout right)
  {
    // A null left side equals only a null right side; otherwise Equals decides.
    if (ReferenceEquals(left, null)) return ReferenceEquals(right, null);
    return left.Equals(right);
  }

  public static bool operator !=(JellyUserLoadout left, JellyUserLoadout right)
  {
    return !(left == right);
  }
}

public class JellyUser
{
  public string email = string.Empty;

  public string nickname = string.Empty;

  public string numberId = string.Empty;

  public string avatar = "0";

  public JellyUserLoadout[] loadouts = new JellyUserLoadout[]
    {new JellyUserLoadout(), new JellyUserLoadout(), new JellyUserLoadout(), new JellyUserLoadout()};

  private int hash;
  private int hashTagIteration;


  public JellyUser() { }

  public JellyUser(string nickname, StoneType[] loadout, string firebaseUserId)
  {
    this.nickname = nickname;
    // CurrentLoadoutIndex is still 0 here, so the given stones are written to the first loadout.
    SetLoadout(loadout);
    FirebaseUserId = firebaseUserId;
  }

  public JellyUser(FirebaseUser firebaseUser)
  {
    email = firebaseUser.Email;
    FirebaseUserId = firebaseUser.UserId;
  }

  public bool IsLoadoutDirty { get; set; }

  public string FirebaseUserId { get; set; }

  public int CurrentLoadoutIndex { get; set; }

  private void VerifyLoadouts()
  {
    if (loadouts.Length > 0)
    {
      for (int x = 0; x < loadouts.Length; x++)
      {
        if (loadouts[x].name == null || loadouts[x].name.Length == 0)
        {
          // Names are numbered from 1, so an empty first name becomes "Loadout1".
          loadouts[x].name = string.Format("Loadout{0}", x + 1);
        }

        if (loadouts[x].loadout == null || loadouts[x].loadout.Length == 0)
        {
          loadouts[x].loadout = "1,2,3,4";
        }
      }
    }
  }

  public string GetLoadoutJson()
  {
    // Each element is serialized on its own and joined into an array by hand; loadouts must hold
    // at least one entry.
    string result = "[" + JsonUtility.ToJson(loadouts[0]);
    for (int i = 1; i < loadouts.Length; i++)
    {
      result += "," + JsonUtility.ToJson(loadouts[i]);
    }

    result += "]";

    return result;
  }

  public void Init(string firebaseUserId)
  {
    VerifyLoadouts();
    FirebaseUserId = firebaseUserId;
  }

  public void ResetNumberId()
  {
    numberId = string.Empty;
    hash = 0;
    hashTagIteration = 0;
  }

  public void GenerateNumberId(string userId = "42")
  {

    // The counter is incremented after the test, so the first call hashes userId and each later
    // call steps the previous hash by 31. Calls 1 to 9 give four digits, calls 10 to 19 give five,
    // and later calls give six.
    if (hashTagIteration++ == 0)
    {
      hash = NonNegMod(userId.GetHashCode(), GetNumberIdModulo());
    }
    else
    {
      hash = NonNegMod(hash + 31, GetNumberIdModulo());
    }

    numberId = GetNumberId();
  }

  private int GetNumberIdDigitCount()
  {
    if (hashTagIteration < 10) return 4;
    if (hashTagIteration < 20) return 5;
    return 6;
  }

  private int GetNumberIdModulo()
  {
    int result = 10;
    // Multiplies 10 once for each digit beyond the first: four digits give 10000.
    for (int i = 1; i < GetNumberIdDigitCount(); i++)
    {
      result *= 10;
    }

    return result;
  }

  public string GetNumberId()
  {
    string hashString = hash.ToString();
    // Left-pads with zeros, so hash 42 at four digits becomes "0042".
    while (hashString.Length < GetNumberIdDigitCount())
    {
      hashString = "0" + hashString;
    }

    return hashString;
  }

  public string GetJellyTag()
  {
    if (nickname.Length > 0 && numberId.Length > 0)
    {
      return nickname + "#" + numberId;
    }

    return "JellyTag";
  }

  public static int NonNegMod(int n, int m)
  {
    // Adding m before the second modulo maps negative hashes into 0 to m-1: n = -7 with m = 10000
    // gives 9993.
    return ((n % m) + m) % m;
  }

  public static StoneType[] ParseLoadoutString(string loadoutString)
  {
    StoneType[] result = new StoneType[4];
    string[] stones = loadoutString.Split(',');
    // Only the first four entries are read; fewer than four throws IndexOutOfRangeException, and a
    // non-numeric entry throws FormatException.
    for (int i = 0; i < 4; i++)
    {
      result[i] = (StoneType)int.Parse(stones[i]);
    }

    return result;
  }

  public string GetLoadoutString(int index = -1)
  {
    // -1 selects the current loadout.
    if (index == -1)
    {
      index = CurrentLoadoutIndex;
    }

    return loadouts[index].loadout;
  }

  public StoneType[] GetLoadoutArray(int index = -1)
  {
    return ParseLoadoutString(GetLoadoutString(index));
  }

  public void SetLoadout(StoneType[] stones, int index = -1)
  {
    if (index == -1)
    {
      index = CurrentLoadoutIndex;
    }

    string[] loadout = new string[4];
    // The reverse of ParseLoadoutString; stones needs at least four entries, and any beyond four
    // are ignored.
    for (int i = 0; i < 4; i++)
    {
      loadout[i] = ((int)stones[i]).ToString();
    }

    loadouts[index].loadout = String.Join(",", loadout);
  }
}
