// Stand-in for unity-barcode-scanner (kefniark): a device stand-in. There is no camera here; the "camera" is a blank 640x480
// texture that becomes ready on the first Update after Play, and the scanner never reads a code.
using System;
using UnityEngine;

namespace BarcodeScanner
{
    public enum ScannerStatus { Initialize, Paused, Running }

    public interface IWebcam
    {
        Texture Texture { get; }
        int Width { get; }
        int Height { get; }
        void Play();
        void Stop();
        void Destroy();
        bool IsReady();
        bool IsPlaying();
        Vector3 GetEulerAngles();
        Vector3 GetScale();
    }

    public interface IScanner
    {
        event EventHandler OnReady;
        event EventHandler StatusChanged;
        IWebcam Camera { get; }
        ScannerStatus Status { get; }
        void Scan(Action<string, string> callback);
        void Stop();
        void Update();
        void Destroy();
    }
}

namespace BarcodeScanner.Scanner
{
    /// <summary>
    /// Opens no device. The library's webcam wraps the device camera, but here the texture is a
    /// blank 640x480 Texture2D, IsReady just reflects Play, and the angles and scale are fixed.
    /// </summary>
    public class BlankWebcam : IWebcam
    {
        Texture2D texture;
        bool playing;

        public Texture Texture
        {
            get
            {
                if (texture == null) texture = new Texture2D(Width, Height);
                return texture;
            }
        }

        public int Width { get { return 640; } }
        public int Height { get { return 480; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Destroy() { playing = false; texture = null; }
        public bool IsReady() { return playing; }
        public bool IsPlaying() { return playing; }
        public Vector3 GetEulerAngles() { return Vector3.zero; }
        public Vector3 GetScale() { return Vector3.one; }
    }

    public class Scanner : IScanner
    {
        public event EventHandler OnReady;
        public event EventHandler StatusChanged;

        readonly BlankWebcam camera = new BlankWebcam();
        ScannerStatus status = ScannerStatus.Initialize;
        Action<string, string> callback;

        public IWebcam Camera { get { return camera; } }

        public ScannerStatus Status
        {
            get { return status; }
            private set
            {
                if (status == value) return;
                status = value;
                if (StatusChanged != null) StatusChanged(this, EventArgs.Empty);
            }
        }

        // Waits for the camera, which never delivers a code here.
        public void Scan(Action<string, string> callback)
        {
            this.callback = callback;
            if (status != ScannerStatus.Initialize) Status = ScannerStatus.Running;
        }

        public void Stop()
        {
            callback = null;
            if (status == ScannerStatus.Running) Status = ScannerStatus.Paused;
        }

        /// <summary>
        /// Only moves out of Initialize. Unlike the library's Update, it never decodes a frame, so
        /// the Scan callback is never called.
        /// </summary>
        public void Update()
        {
            if (status == ScannerStatus.Initialize && camera.IsReady())
            {
                Status = callback != null ? ScannerStatus.Running : ScannerStatus.Paused;
                if (OnReady != null) OnReady(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            Stop();
            camera.Destroy();
        }
    }
}
