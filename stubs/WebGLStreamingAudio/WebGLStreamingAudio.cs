// Stand-in for WebGL streaming audio: a 2D source (plain object) and a 3D source (component), each a silent
// playback clock that runs with Time.deltaTime while playing and stops at the end of the stream.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebGLStreamingAudioSourceInterop {
	static int nextId = 1;
	static readonly List<WebGLStreamingAudioSourceInterop> playing = new List<WebGLStreamingAudioSourceInterop>();
	float time;

	static WebGLStreamingAudioSourceInterop() {
		Engine.FrameUpdate += () => { foreach (var s in playing.ToArray()) s.CurrentTime += Time.deltaTime; };
		Engine.ResetHooks += playing.Clear;
	}

	public WebGLStreamingAudioSourceInterop(string url, float duration) { Id = nextId++; Url = url; Duration = duration; }

	public int Id { get; }
	public string Url { get; }
	public float Duration { get; }
	public float Volume { get; set; } = 1f;
	public bool IsPlaying => playing.Contains(this);
	/// <summary>Seeking past the end stops playback.</summary>
	public float CurrentTime {
		get => time;
		set { time = Mathf.Clamp(value, 0, Duration); if (time >= Duration) playing.Remove(this); }
	}
	public void Play() { if (!IsPlaying && time < Duration) playing.Add(this); }
	public void Pause() => playing.Remove(this);
	public void Destroy() => playing.Remove(this);
}

public class WebGLStreamingAudioSource : MonoBehaviour {
	public string clipURL;
	public float Duration;
	public bool IsPlaying { get; private set; }
	public float Volume { get; set; } = 1f;
	float time;
	public float CurrentTime {
		get => time;
		set { time = Mathf.Clamp(value, 0, Duration); if (time >= Duration) IsPlaying = false; }
	}
	public void Play() { if (time < Duration) IsPlaying = true; }
	public void Pause() => IsPlaying = false;
	void Update() { if (IsPlaying) CurrentTime += Time.deltaTime; }
}
