// Stand-ins for the outside classes the scripts call and that are not here:
// the player's radar, the character motor and the AdMob wrapper, with the called members only.
using UnityEngine;

// The player's radar: the scripts only switch it on and off.
public class RadarSystem : MonoBehaviour { }

// The character motor: the scripts only clear its jump input.
public class CharacterMotorC : MonoBehaviour
{
    public bool inputJump;
}

// The AdMob wrapper on the scene's Admob object: no ad network here, it reports the ad it would show.
public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    public void ban() => Engine.Log("Admob banner shown");
    public void Starst() => Engine.Log("Admob interstitial shown");
}
