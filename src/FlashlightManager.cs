/*
 * Blinks a UI image on a cycle set by speed, shows the speed in a text field, and on destroy stops
 * and releases an Android camera object when one is held.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FlashlightManager : MonoBehaviour
{
    bool Active;
    AndroidJavaObject camera1;
    AndroidJavaObject cameraParameters;
    public Text frequencyText;
    public Image frequencyImage;
    public float speed;
    
    public void StartFlashing()
    {
        FL_Start();
        StartCoroutine(Flasher());
    }
    
    /// <summary>
    /// Each cycle keeps the image clear until time accumulates to 1 at speed per second, so speed 4
    /// gives about 0.25 seconds, then shows it white for two frames; a speed of zero or below never
    /// leaves the clear phase.
    /// </summary>
    IEnumerator Flasher()
    {
        float time = 0;
        while (true)
        {
            frequencyImage.color = new Color(0, 0, 0, 0);
            while (time < 1)
            {
                yield return null;
                time += Time.deltaTime*speed;
                frequencyText.text = speed.ToString();
            }
            time = 0;
            frequencyImage.color = Color.white;
            yield return null;
            yield return null;
            time += Time.deltaTime * speed;
            frequencyText.text = speed.ToString();
        }
    }

    public void SetSpeed(float speed)
    {
        this.speed = speed;
    }
    
    void FlashToggle()
    {
        if (Active)
        {
            cameraParameters.Call("setFlashMode", "off");
        }
        else
        {
            cameraParameters.Call("setFlashMode","torch"); 
        }
        // Active tracks the flash state, so each call switches between "off" and "torch".
        Active = !Active;
    }

    void FL_Start()
    {
    }

    void OnDestroy()
    {
        FL_Stop();
    }

    void FL_Stop()
    {
        if (camera1 != null)
        {
            camera1.Call("stopPreview");
            camera1.Call("release");
            Active = false;
        }
        else
        {
            Debug.LogError("[CameraParametersAndroid] Camera not available");
        }
    }
}
