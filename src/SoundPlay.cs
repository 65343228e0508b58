/*
 * Plays a capped sound effect by name when the object is enabled or when Play is called; the
 * static isPlay flag gates only the enable path.
 */
using UnityEngine;

public class SoundPlay : MonoBehaviour
{
    public static bool isPlay = false;

    public string audioName;

    void OnEnable()
    {
        // An object placed at exactly x 1000 plays nothing on enable.
        if (transform.position.x == 1000)
        {
            return;
        }
        if (!isPlay)
        {
            return;
        }
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }


        Defines.PlayCappedSFX(audioName, audioName);
     

        
    }

    public void Play(string audioName)
    {
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }

        Defines.PlayCappedSFX(audioName, audioName);
        

       
    }

    
}
