/*
 * Sample UI panel that controls one streaming audio source, either a 2D
 * WebGLStreamingAudioSourceInterop or a 3D WebGLStreamingAudioSource. Init sets one and clears the
 * other. Update calls Refresh every frame to copy the label, play state, position and volume from
 * the source into the UI, and the slider callbacks write user changes back. ignoreSliderChange
 * keeps the panel's own updates from being sent back to the source.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioPanelScript : MonoBehaviour
{
    /// <summary>
    /// True only while the panel itself is setting slider values. The change handlers return early
    /// at those moments, so these writes do not seek or change the volume.
    /// </summary>
    bool ignoreSliderChange;
    public Text labelText;
    public Text pausePlayButtonText;
    public Slider slider;
    public Slider volumeSlider;

    public WebGLStreamingAudioSourceInterop source { get; private set; }
    public WebGLStreamingAudioSource source3d { get; private set; }

    public void Init(WebGLStreamingAudioSourceInterop source)
    {
        this.source = source;
        source3d = null;
        Refresh();
    }

    public void Init(WebGLStreamingAudioSource source3d)
    {
        source = null;
        this.source3d = source3d;
        Refresh();
    }

    bool IsValid()
    {
        // Every public handler starts with this check, so an uninitialised panel ignores clicks.
        return source != null || source3d != null;
    }
    void Refresh()
    {
        if (!IsValid())
            return;
        if (source != null)
        {
            labelText.text = "2D #" + source.Id + " " + source.Url;
            pausePlayButtonText.text = source.IsPlaying ? "Pause" : "Play";
        }
        else
        {
            labelText.text = "3D #" + source3d.transform.GetInstanceID() + " " + source3d.clipURL;
            pausePlayButtonText.text = source3d.IsPlaying ? "Pause" : "Play";
        }
        RefreshSlider();
        RefreshVolumeSlider();
    }

    void RefreshSlider()
    {
        if (!IsValid())
            return;
        ignoreSliderChange = true;
        slider.minValue = 0;
        // The range is set before the value, so the slider clamps against the current duration.
        slider.maxValue = source == null ? source3d.Duration : source.Duration;
        slider.value = source == null ? source3d.CurrentTime : source.CurrentTime;
        ignoreSliderChange = false;
    }

    void RefreshVolumeSlider()
    {
        if (!IsValid())
            return;
        ignoreSliderChange = true;
        volumeSlider.value = source == null ? source3d.Volume : source.Volume;
        ignoreSliderChange = false;
    }

    public void PlayPauseButtonClick()
    {
        if (!IsValid())
            return;
        // Without braces, the first else pairs with source.IsPlaying, and the outer else if
        // handles the 3D source.
        if (source != null)
            if (source.IsPlaying)
                source.Pause();
            else
                source.Play();
        else if (source3d.IsPlaying)
            source3d.Pause();
        else
            source3d.Play();
        Refresh();
    }

    public void Delete()
    {
        if (!IsValid())
            return;
        // For a 2D source only the source is destroyed and the panel remains. For a 3D source,
        // both its GameObject and this panel are destroyed.
        if (source != null)
            source.Destroy();
        else
        {
            Destroy(source3d.gameObject);
            Destroy(gameObject);
            source3d = null;
        }
    }

    public void SliderValueChange()
    {
        if (!IsValid())
            return;
        if (ignoreSliderChange)
            return;
        if (source != null)
            source.CurrentTime = slider.value;
        else
            source3d.CurrentTime = slider.value;
    }

    public void VolumeSliderValueChange()
    {
        if (!IsValid())
            return;
        if (ignoreSliderChange)
            return;
        if (source != null)
            source.Volume = volumeSlider.value;
        else
            source3d.Volume = volumeSlider.value;
    }

    /// <summary>
    /// Polling every frame keeps the position slider following playback time.
    /// </summary>
    void Update()
    {
        Refresh();
    }
}
