// Stand-in for AVPro Video (RenderHeads.Media.AVProVideo): a MediaPlayer that opens a path and plays a
// blank video of the fixed stand-in length in unscaled time. Only http(s) URLs on *.example hosts open;
// any other path never shows a video. Not the package's code.
using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace RenderHeads.Media.AVProVideo
{
    public enum MediaPathType { AbsolutePathOrURL }

    public class MediaPath
    {
        public string Path;
        public MediaPathType PathType;
        public MediaPath(string path, MediaPathType pathType) { Path = path; PathType = pathType; }
    }

    public struct TimeRange
    {
        public double startTime, duration;
        public TimeRange(double startTime, double duration) { this.startTime = startTime; this.duration = duration; }
    }

    public interface IMediaInfo
    {
        bool HasVideo();
        double GetDuration();
    }

    public interface IMediaControl
    {
        double GetCurrentTime();
        bool IsFinished();
        void Seek(double time);
        void SeekFast(double time);
        void Rewind();
        void Play();
        void Pause();
        TimeRange GetSeekableTimes();
    }

    public static class Helper
    {
        /// <summary>The seekable range, or the whole clip when there is none.</summary>
        public static TimeRange GetTimelineRange(double duration, TimeRange seekable)
        {
            return seekable.duration > 0 ? seekable : new TimeRange(0, duration);
        }
        /// <summary>"mm:ss", or "h:mm:ss" from an hour on; with milliseconds "mm:ss.fff".</summary>
        public static string GetTimeString(double seconds, bool showMilliseconds)
        {
            var t = TimeSpan.FromSeconds(Math.Max(0, seconds));
            var s = t.Hours > 0 ? $"{t.Hours}:{t.Minutes:00}:{t.Seconds:00}" : $"{t.Minutes:00}:{t.Seconds:00}";
            return showMilliseconds ? s + "." + t.Milliseconds.ToString("000") : s;
        }
    }

    /// <summary>
    /// Plays a blank video of AudioClip.StandInLength seconds. A path opens on the next frame (HasVideo
    /// comes true then, and autoPlay starts it); the time runs in unscaled time until the end.
    /// </summary>
    public class MediaPlayer : Behaviour, IMediaInfo, IMediaControl
    {
        public float AudioVolume { get; set; } = 1f;
        public bool AudioMuted { get; set; }
        public IMediaInfo Info { get { return this; } }
        public IMediaControl Control { get { return this; } }

        string path;
        int opening;            // counts opens, so a late-opening path cannot overtake a newer one
        bool ready;
        double position;        // seconds played up to playFrom
        float playFrom = -1f;   // unscaled time the play run began, -1 while stopped

        static bool Available(string path)
        {
            return Uri.TryCreate(path, UriKind.Absolute, out var u)
                && (u.Scheme == Uri.UriSchemeHttp || u.Scheme == Uri.UriSchemeHttps)
                && u.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase);
        }

        public bool OpenMedia(MediaPath mediaPath, bool autoPlay = true)
        {
            path = mediaPath.Path;
            int me = ++opening;
            ready = false; position = 0; playFrom = -1f;
            if (!Available(path)) return false;
            Runtime.Emit("video " + name + ": " + path, true);
            int frame = Runtime.FrameCount;
            Runtime.Watch(this, () =>
            {
                if (me != opening) return true;
                if (Runtime.FrameCount == frame) return false;
                ready = true;
                if (autoPlay) playFrom = Time.unscaledTime;
                return true;
            });
            return true;
        }

        public bool HasVideo() { return ready; }
        public double GetDuration() { return ready ? AudioClip.StandInLength : 0; }
        public double GetCurrentTime()
        {
            if (!ready) return 0;
            return Math.Min(position + (playFrom >= 0 ? Time.unscaledTime - playFrom : 0), AudioClip.StandInLength);
        }
        public bool IsFinished() { return ready && GetCurrentTime() >= AudioClip.StandInLength; }
        public TimeRange GetSeekableTimes() { return new TimeRange(0, GetDuration()); }

        public void Play() { if (ready && playFrom < 0) playFrom = Time.unscaledTime; }
        public void Pause() { if (playFrom >= 0) { position = GetCurrentTime(); playFrom = -1f; } }
        public void Seek(double time)
        {
            if (!ready) return;
            position = Math.Max(0, Math.Min(time, AudioClip.StandInLength));
            if (playFrom >= 0) playFrom = Time.unscaledTime;
        }
        public void SeekFast(double time) { Seek(time); }
        public void Rewind() { Seek(0); }
        public void Rewind(bool pause) { Seek(0); if (pause) Pause(); }
    }
}
