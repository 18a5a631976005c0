// Stand-in for the Everyplay SDK (game video recording, face cam, sharing): keeps the recorder's state and raises
// its events; what would be shown (playback, sharing, the face cam preview) is recorded in Calls. Recording is
// supported from the start, so ReadyForRecording (raised when that changes) never fires here.
using System;
using System.Collections.Generic;

public static class Everyplay
{
    public enum FaceCamPreviewOrigin { TopLeft }

    public static event Action<bool> ReadyForRecording;
    public static event Action RecordingStarted;
    public static event Action RecordingStopped;
    public static event Action<bool> FaceCamRecordingPermission;

    /// <summary>The calls that would show something, one line a call (not the SDK's API).</summary>
    public static readonly List<string> Calls = new List<string>();

    private static bool s_recording, s_paused, s_sessionRunning, s_permission;

    public static bool IsSupported() { return true; }
    public static bool IsRecordingSupported() { return true; }
    public static bool IsRecording() { return s_recording; }
    public static bool IsPaused() { return s_paused; }
    public static bool FaceCamIsSessionRunning() { return s_sessionRunning; }
    public static bool FaceCamIsRecordingPermissionGranted() { return s_permission; }

    public static void StartRecording()
    {
        if (s_recording) return;
        s_recording = true;
        s_paused = false;
        if (RecordingStarted != null) RecordingStarted();
    }

    public static void StopRecording()
    {
        if (!s_recording) return;
        s_recording = false;
        s_paused = false;
        if (RecordingStopped != null) RecordingStopped();
    }

    public static void PauseRecording() { if (s_recording) s_paused = true; }
    public static void ResumeRecording() { s_paused = false; }

    public static void PlayLastRecording() { Calls.Add("PlayLastRecording"); }
    public static void ShowSharingModal() { Calls.Add("ShowSharingModal"); }

    public static void SetMetadata(string key, object value) { }

    /// <summary>Asks for the camera: granted here, answered through FaceCamRecordingPermission.</summary>
    public static void FaceCamRequestRecordingPermission()
    {
        s_permission = true;
        if (FaceCamRecordingPermission != null) FaceCamRecordingPermission(true);
    }

    public static void FaceCamStartSession() { if (s_permission) s_sessionRunning = true; }
    public static void FaceCamStopSession() { s_sessionRunning = false; }
    public static void FaceCamSetPreviewVisible(bool visible) { Calls.Add("FaceCamSetPreviewVisible " + visible); }
    public static void FaceCamSetPreviewOrigin(FaceCamPreviewOrigin origin) { Calls.Add("FaceCamSetPreviewOrigin " + origin); }
    public static void FaceCamSetPreviewPositionX(int x) { Calls.Add("FaceCamSetPreviewPositionX " + x); }
}
