/*
 * Each physics step, this code syncs the cat model's animations to the cat voice clip now playing
 * on the sound manager's event source. It reads the current clip entry from the logic manager, and
 * for each layer it starts the animation keyed to the playback time. Once the manager is stopping
 * and the audio has ended, it ends the event and returns to the default animation.
 */
using UnityEngine;
public class CatEventProcessor : MonoBehaviour
{
    private void FixedUpdate()
    {
        ProcessCurrentEvent();
    }

    void ProcessCurrentEvent()
    {
        // The event is ended only after the audio source has finished, so a clip is not cut off
        // while it is still sounding.
        if (CattVoiceCpuCodeLogicManager.instance.CurrentState == CattVoiceCpuCodeLogicManager.EState.Stop)
        {
            if (SoundManager.instance.catEventSource.isPlaying == false)
            {
                CattVoiceCpuCodeLogicManager.instance.StopEvent();
            }
        }

        ClipEntry clipEntry = CattVoiceCpuCodeLogicManager.instance.CurrentClipEntry;
        if (clipEntry == null) return;

        for (int j = 0; j < clipEntry.ClipLayers.Count; ++j)
        {
            var clipLayer = clipEntry.ClipLayers[j];
            // The scan runs from the last entry back, so it picks the highest-index entry whose
            // start time playback has reached, and the break stops at that one entry per layer.
            for (int i = clipLayer.AnimationData.Count - 1; i >= 0; --i)
            {
                var item = clipLayer.AnimationData[i];
                if (SoundManager.instance.catEventSource.time >= item.AnimationStartTime)
                {
                    // Only a state that is not yet running is set up and cross-faded, so one
                    // already playing is not restarted on every step.
                    if (World3D.Instance.catModel.GetComponent<Animation>()[item.NewAnimationState].enabled == false)
                    {
                        World3D.Instance.catModel.GetComponent<Animation>()[item.NewAnimationState].speed = item.AnimationSpeed;
                        // The layer index becomes the animation layer, so states from different
                        // clip layers can blend on top of each other.
                        World3D.Instance.catModel.GetComponent<Animation>()[item.NewAnimationState].layer = j;
                        World3D.Instance.catModel.GetComponent<Animation>().CrossFade(item.NewAnimationState, 0.5f);
                    }
                    break;
                }
            }
        }

        if (CattVoiceCpuCodeLogicManager.instance.CurrentState == CattVoiceCpuCodeLogicManager.EState.Stop)
        {
            World3D.Instance.PlayDefaultAnimation();
        }
    }
}
