/*
 * Watches a pooled sound's AudioSource and reports start, per-frame progress and end to an
 * optional listener. It returns itself to the pool when the source stops playing.
 */
using UnityEngine;

public class SFXMonitor : MonoBehaviour
{
    public ISFXListener listener;

    #region Private Variables

    bool started = false;
    bool ended = false;

    AudioSource source;

    #endregion

    /// <summary>
    /// Resetting the flags on each enable lets a reused pooled object report start and end again.
    /// </summary>
    void OnEnable()
    {
        started = false;
        ended = false;
    }

    void Awake()
    {
        this.source = GetComponent<AudioSource>();
    }

    void Update()
    {
        if(!GetComponent<AudioSource>().isPlaying)
        {
            if(!ended)
            {
                ended = true;

                if (listener != null)
                {
                    listener.OnSFXEnd(source);
                }
                Pool.put(this);
            }
        }
        else
        {
            if(listener != null)
            {
                if(!started)
                {
                    started = true;
                    listener.OnSFXStart(source);
                }
                listener.OnSFXUpdate(source, source.time);
            }
        }
    }
}
