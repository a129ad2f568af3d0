/*
 * Runs callbacks after a delay from one lazily created host object. Add queues an action with a
 * delay in seconds, and Update counts each delay down by scaled frame time. An action fires on the
 * first frame its delay drops below zero, so a delay of 0 fires on the next Update.
 */
using UnityEngine;

using System.Collections.Generic;

public class DelayedDelegates : MonoBehaviour
{
    public class DelayedDelegate
    {
        /// <summary>
        /// Seconds left, counted down by Time.deltaTime, so a slower Time.timeScale stretches it in
        /// real time.
        /// </summary>
        public float delay;
        public System.Action action;
    }

    public List<DelayedDelegate> delegates = new List<DelayedDelegate>();

    /// <summary>
    /// Host component created by Add; Unity's bool check treats a destroyed host as missing, so a
    /// host lost with its scene is rebuilt on the next Add.
    /// </summary>
    private static DelayedDelegates instance;
	
    void Update()
    {
        // The loop reads Count live, so entries that an action appends are also visited this frame
        // and lose this frame's deltaTime at once.
        for(int i = 0; i < delegates.Count; i++)
        {
            var delegatte = delegates[i];
            delegatte.delay -= Time.deltaTime;
            if (delegatte.delay < 0)
            {
                var action = delegatte.action;
                // The action is taken out of the entry before it runs.
                delegatte.action = null;

                action();

                // Removing shifts the next entry into slot i, so the index steps back to keep that
                // entry from being skipped.
                delegates.RemoveAt(i);
                i--;
            }
        }
    }
    
    public static void Add(float delay, System.Action action)
    {
        if (!instance)
        {
            var go = new GameObject("Delayed Delegates System");
            instance = go.AddComponent<DelayedDelegates>();
        }

        var delegatte = new DelayedDelegate();
        delegatte.delay = delay;
        delegatte.action = action;

        instance.delegates.Add(delegatte);
    }
}
