/*
 * Shows a Camera2 preview inside an inflated layout and delivers still captures as JPEG bytes
 * through the Photo event. The host calls OnResume and OnPause, while the texture callbacks track
 * whether the surface exists, and the camera opens only when both _shouldOpenCamera and
 * _isCameraReady are true. Opening runs SetUpCameraOutputs, then CameraManager.OpenCamera;
 * CameraStateListener.OnOpened stores the device and calls StartPreview, whose configured session
 * starts UpdatePreview's repeating request. CameraOpenCloseLock keeps opening and closing apart,
 * and ImageAvailableListener copies each JPEG plane and forwards it through Photo.
 */
using System;
using System.Collections.Generic;
using Android.Util;
using Android.Widget;
using System.Threading.Tasks;
using Android.Views;
using Android.Content;
using Android.Runtime;
using Android.Graphics;
using Android.Hardware.Camera2;
using Android.OS;
using Android.Hardware.Camera2.Params;
using Android.Media;
using MeltaVo.Core.Utils;
using Java.Util.Concurrent;
using Java.Lang;
using Java.Util;
using Java.Nio;
using Java.Lang.Ref;

using MeltaVo.Droid.Code.Utils;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using CameraCaptureSession = Android.Hardware.Camera2.CameraCaptureSession;
using CaptureRequest = Android.Hardware.Camera2.CaptureRequest;
using CameraDevice = Android.Hardware.Camera2.CameraDevice;
using CameraError = Android.Hardware.Camera2.CameraError;
using CameraManager = Android.Hardware.Camera2.CameraManager;
using AppCompatActivity = AndroidX.AppCompat.App.AppCompatActivity;

namespace MeltaVo.Droid.Code.Onboarding.Online.Common.Camera
{
    public class CameraDroid : FrameLayout, TextureView.ISurfaceTextureListener
    {
        /// <summary>
        /// Raised with the full JPEG bytes of each image the ImageReader delivers, on the thread of
        /// the handler passed when the image listener was registered in SetUpCameraOutputs.
        /// </summary>
        public event EventHandler<byte[]> Photo;
        /// <summary>
        /// Set true just before CameraManager.OpenCamera and cleared by CameraStateListener or the
        /// access-error path; while true, OpenCamera returns at once, so an open request made
        /// during a pending open is dropped.
        /// </summary>
        public bool OpeningCamera { private get; set; }
        /// <summary>
        /// Assigned in CameraStateListener.OnOpened and nulled on disconnect, on error or in
        /// CloseCamera; TakePhoto, StartPreview and UpdatePreview do nothing while it is null.
        /// </summary>
        public CameraDevice CameraDevice { get; set; }
        /// <summary>
        /// Chosen in SetUpCameraOutputs; ConfigureTransform and StartPreview return early while it
        /// is null.
        /// </summary>
        public Size PreviewSize { get; private set; }

        /// <summary>
        /// Values held by StatePreview; RunPrecaptureSequence sets STATE_WAITING_PRECAPTURE before
        /// it submits its capture.
        /// </summary>
        public const int STATE_PREVIEW = 0;
        public const int STATE_WAITING_LOCK = 1;
        public const int STATE_WAITING_PRECAPTURE = 2;
        public const int STATE_WAITING_NON_PRECAPTURE = 3;
        public const int STATE_PICTURE_TAKEN = 4;

        // Max preview width that is guaranteed by Camera2 API
        private const int MAX_PREVIEW_WIDTH = 1920;
        // Max preview height that is guaranteed by Camera2 API
        private const int MAX_PREVIEW_HEIGHT = 1080;

        /// <summary>
        /// Used to inflate the layout and to look up the CameraManager; OpenCamera and TakePhoto
        /// return early without it.
        /// </summary>
        private readonly Context _context;
        private CameraStateListener _cameraStateListener;
        private CameraCaptureListener _cameraCaptureListener;
        private CaptureRequest.Builder _previewBuilder;
        private CaptureRequest.Builder _captureBuilder;
        private CaptureRequest _previewRequest;
        private CameraCaptureSession _previewSession;
        private AutoFitTextureView _cameraTexture;
        private CameraManager _manager;
        /// <summary>
        /// Created by StartBackgroundThread and nulled only after a successful Join in
        /// StopBackgroundThread; the handler is passed to session callbacks and to the image
        /// listener.
        /// </summary>
        private HandlerThread _backgroundThread;
        private Handler _backgroundHandler;
        /// <summary>
        /// JPEG reader sized to the largest JPEG output and holding one image; recreated on each
        /// SetUpCameraOutputs and released in CloseCamera.
        /// </summary>
        private ImageReader _imageReader;
        private string _cameraId;
        /// <summary>
        /// Read by SetUpCameraOutputs when picking the camera id; SetCameraOption changes it.
        /// </summary>
        private LensFacing _lensFacing = LensFacing.Back;
        /// <summary>
        /// Sensor rotation in degrees, read in SetUpCameraOutputs and used by GetOrientation for
        /// the JPEG orientation.
        /// </summary>
        private int _sensorOrientation;
        private bool _flashSupported;
        /// <summary>
        /// True between OnSurfaceTextureAvailable and OnSurfaceTextureDestroyed.
        /// </summary>
        private bool _isCameraReady = false;
        /// <summary>
        /// True between OnResume and OnPause; both flags must be true before the camera is opened.
        /// </summary>
        private bool _shouldOpenCamera = false;

        public int StatePreview = STATE_PREVIEW;
        /// <summary>
        /// One permit, taken by OpenCamera and given back by the state listener on open, disconnect
        /// or error, or by OpenCamera's access-error path; CloseCamera takes it for the teardown.
        /// </summary>
        public Java.Util.Concurrent.Semaphore CameraOpenCloseLock = new Java.Util.Concurrent.Semaphore(1);

        public void SetCameraOption(CameraOptions cameraOptions)
        {
            // The current device is closed first so that OpenCamera picks a new camera id for the
            // new lens; OpenCamera still returns early while the surface isn't ready or an open is
            // pending.
            _lensFacing = cameraOptions == CameraOptions.Front ? LensFacing.Front : LensFacing.Back;
            if (CameraDevice is not null)
                CloseCamera();
            OpenCamera(_cameraTexture.Width, _cameraTexture.Height);
        }

        public CameraDroid(Context context, IAttributeSet attributeSet) : base(context, attributeSet)
        {
            this._context = context;
            // Without an inflater the constructor stops here, so the texture and both listeners
            // stay null.
            var inflater = LayoutInflater.FromContext(_context);
            if (inflater is null)
                return;

            // Passing this as root makes the layout's views children of this FrameLayout.
            var view = inflater.Inflate(Resource.Layout.online_camera, this);
            if (_cameraTexture is null)
            {
                _cameraTexture = view.FindViewById<AutoFitTextureView>(Resource.Id.texture);
                _cameraTexture.SurfaceTextureListener = this;
            }

            if (_cameraStateListener is null)
            {
                // The back reference lets the device callbacks release the lock and store the
                // device; OnCameraClosed lets the background thread stop once the device has
                // finished closing.
                _cameraStateListener = new CameraStateListener { Camera = this };
                _cameraStateListener.OnCameraClosed = OnCameraStateListenerClosed;
            }

            if (_cameraCaptureListener == null)
            {
                _cameraCaptureListener = new CameraCaptureListener(this);
            }
        }

        public void OnResume()
        {
            // A second OnResume without an OnPause in between is ignored.
            if (_shouldOpenCamera)
                return;

            _shouldOpenCamera = true;

            // If the surface doesn't exist yet, only the wish to open is recorded;
            // OnSurfaceTextureAvailable will start the thread and open the camera later.
            if (!_isCameraReady)
                return;

            StartBackgroundThread();

            if (_cameraTexture.IsAvailable)
            {
                OpenCamera(_cameraTexture.Width, _cameraTexture.Height);
            }
            else
            {
                // Re-registers this so that the availability callback opens the camera once the
                // texture is ready.
                _cameraTexture.SurfaceTextureListener = this;
            }
        }

        public void OnPause()
        {
            // The background thread isn't stopped here; OnCameraStateListenerClosed stops it after
            // the device reports closed, because _shouldOpenCamera is then false.
            _shouldOpenCamera = false;

            if (!_isCameraReady)
                return;

            CloseCamera();
        }

        public void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height)
        {
            // Opening happens only if OnResume has already been called; otherwise OnResume opens
            // the camera later.
            _isCameraReady = true;

            if (_shouldOpenCamera)
            {
                StartBackgroundThread();
                OpenCamera(width, height);
            }
        }

        public bool OnSurfaceTextureDestroyed(SurfaceTexture surface)
        {
            _isCameraReady = false;
            // Returning true lets the TextureView release the SurfaceTexture itself.
            StopBackgroundThread();

            return true;
        }

        public void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height)
        {
            ConfigureTransform(width, height);
        }

        public void OnSurfaceTextureUpdated(SurfaceTexture surface)
        {
        }

        public void ConfigureTransform(int viewWidth, int viewHeight)
        {
            var activity = Platform.CurrentActivity;
            if (_cameraTexture is null || PreviewSize is null || activity is null)
            {
                return;
            }

            // Display rotation as 0 to 3, for 0, 90, 180 and 270 degrees.
            int rotation = (int)activity.WindowManager.DefaultDisplay.Rotation;

            var matrix = new Matrix();
            var viewRect = new RectF(0, 0, viewWidth, viewHeight);
            // Width and height are swapped here, compared with the size passed to
            // SetDefaultBufferSize.
            var bufferRect = new RectF(0, 0, PreviewSize.Height, PreviewSize.Width);
            var centerX = viewRect.CenterX();
            var centerY = viewRect.CenterY();
            // For rotations 1 and 3, the buffer rect is centred on the view, the view is mapped
            // into it, the image is scaled to cover the view and then rotated by 90*(rotation-2):
            // -90 for rotation 1, +90 for rotation 3. Example: a 1920x1080 view with a 1440x1080
            // preview scales by max(1080/1080, 1920/1440) = 1.333.
            if (1 == rotation || 3 == rotation)
            {
                bufferRect.Offset(centerX - bufferRect.CenterX(), centerY - bufferRect.CenterY());
                matrix.SetRectToRect(viewRect, bufferRect, Matrix.ScaleToFit.Fill);
                var scale = Java.Lang.Math.Max((float)viewHeight / PreviewSize.Height, (float)viewWidth / PreviewSize.Width);
                matrix.PostScale(scale, scale, centerX, centerY);
                matrix.PostRotate(90 * (rotation - 2), centerX, centerY);
            }
            else if (2 == rotation)
            {
                // Upside-down display is rotated 180 degrees about the centre; rotation 0 keeps
                // the identity matrix.
                matrix.PostRotate(180, centerX, centerY);
            }
            _cameraTexture.SetTransform(matrix);
        }

        /// <summary>
        /// Returns a completed task at once; the image arrives later through the Photo event.
        /// </summary>
        public Task TakePhoto(string fileName = "sample.png")
        {
            if (_context is null || CameraDevice is null || _previewSession is null)
            {
                return Task.CompletedTask;
            }

            // Built once per device and reused; CloseCamera disposes it so that the next device
            // builds its own.
            if (_captureBuilder is null)
            {
                _captureBuilder = CameraDevice.CreateCaptureRequest(CameraTemplate.StillCapture);
            }

            // The capture goes to the ImageReader, so ImageAvailableListener receives the JPEG.
            _captureBuilder.AddTarget(_imageReader.Surface);

            _captureBuilder.Set(CaptureRequest.ControlAfMode, new Integer((int)ControlAFMode.ContinuousPicture));

            SetAutoFlash(_captureBuilder);

            int rotation = (int)Platform.CurrentActivity.WindowManager.DefaultDisplay.Rotation;

            // Converts the display rotation and sensor orientation into the JPEG orientation tag.
            _captureBuilder.Set(CaptureRequest.JpegOrientation, GetOrientation(rotation));

            // The repeating preview request is stopped before the single still capture is
            // submitted.
            _previewSession.StopRepeating();

            _previewSession.Capture(_captureBuilder.Build(), new CameraCaptureStillPictureSessionCallback
            {
                OnCaptureCompletedAction = session =>
                {
                },
            }, null);

            return Task.CompletedTask;
        }

        public void StartPreview()
        {
            // Needs an open device, an available texture and a chosen preview size.
            if (CameraDevice is null || !_cameraTexture.IsAvailable || PreviewSize is null)
            {
                return;
            }

            var texture = _cameraTexture.SurfaceTexture;

            // Makes the camera render into the texture at the chosen preview resolution.
            texture.SetDefaultBufferSize(PreviewSize.Width, PreviewSize.Height);

            var surface = new Surface(texture);
            try
            {
                _previewBuilder = CameraDevice.CreateCaptureRequest(CameraTemplate.Preview);
                _previewBuilder.AddTarget(surface);

                // A capture session can target only the surfaces it was created with, so the
                // ImageReader surface is included now even though the preview request targets only
                // the texture.
                var outputs = new List<Surface>();
                outputs.Add(surface);
                outputs.Add(_imageReader.Surface);

                CameraDevice.CreateCaptureSession(outputs, new CameraCaptureStateListener
                {
                    OnConfiguredAction = session =>
                    {
                        // Runs on the background handler once the session is configured; the
                        // session is stored before UpdatePreview, which needs it.
                        _previewSession = session;
                        UpdatePreview();
                    }
                }, _backgroundHandler);
            }
            catch (System.Exception exception)
            {
                LogTrace.TaggedTrace(nameof(CameraDroid), $"Exception thrown in {nameof(this.StartPreview)} ()", exception);
            }
        }

        public void RunPrecaptureSequence()
        {
            try
            {
                // Asks auto-exposure to run its precapture metering; the state is set before the
                // capture is submitted, so _cameraCaptureListener already sees
                // STATE_WAITING_PRECAPTURE.
                _previewBuilder.Set(CaptureRequest.ControlAePrecaptureTrigger, new Integer((int)ControlAEPrecaptureTrigger.Start));

                StatePreview = STATE_WAITING_PRECAPTURE;
                _previewSession.Capture(_previewBuilder.Build(), _cameraCaptureListener, _backgroundHandler);
            }
            catch (CameraAccessException e)
            {
                e.PrintStackTrace();
            }
        }

        void UpdatePreview()
        {
            // Does nothing until both the device and the configured session exist.
            if (null == CameraDevice || null == _previewSession) return;

            // Continuous-picture autofocus and auto flash are set on the same builder before it is
            // built into the request cached in _previewRequest and repeated.
            _previewBuilder.Set(CaptureRequest.ControlAfMode, new Integer((int)ControlAFMode.ContinuousPicture));
            SetAutoFlash(_previewBuilder);

            _previewRequest = _previewBuilder.Build();
            _previewSession.SetRepeatingRequest(_previewRequest, _cameraCaptureListener, _backgroundHandler);
        }

        private void SetAutoFlash(CaptureRequest.Builder requestBuilder)
        {
            // Without a flash unit the AE mode from the request template is left as it is.
            if (_flashSupported)
            {
                requestBuilder.Set(CaptureRequest.ControlAeMode,
                        new Integer((int)ControlAEMode.OnAutoFlash));
            }
        }

        private bool HasFLash(CameraCharacteristics characteristics)
        {
            var available = (Java.Lang.Boolean)characteristics.Get(CameraCharacteristics.FlashInfoAvailable);
            // A missing characteristic counts as no flash.
            if (available == null)
            {
                return false;
            }
            else
            {
                return (bool)available;
            }
        }

        /// <summary>
        /// Picks the camera and sizes, then waits up to 2.5 s for the lock. The state listener
        /// releases it; an access error while opening releases it here.
        /// </summary>
        private void OpenCamera(int width, int height)
        {
            if (_context is null || OpeningCamera || !_isCameraReady)
                return;

            // Outputs are set up before the transform because ConfigureTransform needs
            // PreviewSize.
            SetUpCameraOutputs(width, height);
            ConfigureTransform(width, height);

            try
            {
                // A timeout throws a RuntimeException that neither catch below handles, so it
                // leaves this method.
                if (!CameraOpenCloseLock.TryAcquire(2500, TimeUnit.Milliseconds))
                {
                    throw new RuntimeException("Time out waiting to lock camera opening.");
                }
                OpeningCamera = true;
                // A null handler delivers the state callbacks on the calling thread's Looper.
                _manager.OpenCamera(_cameraId, _cameraStateListener, null);
            }
            catch (CameraAccessException exception)
            {
                // No state callback follows a failed open, so the flag and the permit are cleared
                // here.
                OpeningCamera = false;
                CameraOpenCloseLock.Release();
                exception.PrintStackTrace();
            }
            catch (InterruptedException exception)
            {
                throw new RuntimeException("Interrupted while trying to lock camera opening.", exception);
            }
        }

        private void CloseCamera()
        {
            try
            {
                if (!CameraOpenCloseLock.TryAcquire(2500, TimeUnit.Milliseconds))
                {
                    return;
                }

                // Teardown order: session, then capture builder, then device, then reader.
                if (null != _previewSession)
                {
                    _previewSession.Close();
                    _previewSession = null;
                }

                if (null != _captureBuilder)
                {
                    _captureBuilder.Dispose();
                    _captureBuilder = null;
                }

                if (null != CameraDevice)
                {
                    // Closing the device later triggers CameraStateListener.OnClosed and so
                    // OnCameraStateListenerClosed.
                    CameraDevice.Close();
                    CameraDevice = null;
                }

                if (null != _imageReader)
                {
                    _imageReader.Surface?.Release();
                    _imageReader.Close();
                    _imageReader = null;
                }
            }
            catch (InterruptedException e)
            {
                throw new RuntimeException("Interrupted while trying to lock camera closing.", e);
            }
            finally
            {
                CameraOpenCloseLock.Release();
            }
        }

        private void OnCameraStateListenerClosed()
        {
            // If the view was resumed again meanwhile, for example by a lens switch, the thread is
            // kept for the next open.
            if (!_shouldOpenCamera)
                StopBackgroundThread();
        }

        private void SetUpCameraOutputs(int width, int height)
        {
            _manager = (CameraManager)_context.GetSystemService(Context.CameraService);
            var cameraIdList = _manager.GetCameraIdList();
            // Defaults to the first camera when no lens matches.
            _cameraId = cameraIdList[0];

            // Each matching lens overwrites _cameraId, but the loop stops at the first match with
            // a flash. Example: ids "0" (back, no flash) and "2" (back, flash) give "2"; with no
            // flash anywhere, the last match wins.
            for (var i = 0; i < cameraIdList.Length; i++)
            {
                var cameraCharacteristics = _manager.GetCameraCharacteristics(cameraIdList[i]);
                var lensFacing = (Integer)cameraCharacteristics.Get(CameraCharacteristics.LensFacing);
                if (lensFacing != null && lensFacing == Integer.ValueOf((int)_lensFacing))
                {
                    _cameraId = cameraIdList[i];

                    if (HasFLash(cameraCharacteristics))
                        break;
                }
            }

            var characteristics = _manager.GetCameraCharacteristics(_cameraId);
            var map = (StreamConfigurationMap)characteristics.Get(CameraCharacteristics.ScalerStreamConfigurationMap);
            var outputSizes = map.GetOutputSizes((int)ImageFormatType.Jpeg);
            var sizes = Arrays.AsList(outputSizes);
            // Largest JPEG output by area, so captures use the full size.
            var captureSize = (Size)Collections.Max(sizes, new CompareSizesByArea());

            // One image at a time; ImageAvailableListener closes each image so that the next one
            // can be acquired.
            _imageReader = ImageReader.NewInstance(captureSize.Width, captureSize.Height, ImageFormatType.Jpeg, 1);

            var imageAvailableListener = new ImageAvailableListener();
            // Forwards the bytes with this view as the sender.
            imageAvailableListener.Photo += (sender, buffer) => Photo?.Invoke(this, buffer);

            _flashSupported = HasFLash(characteristics);
            _imageReader.SetOnImageAvailableListener(imageAvailableListener, _backgroundHandler);

            SurfaceOrientation displayRotation = (SurfaceOrientation)(int)Platform.CurrentActivity.WindowManager.DefaultDisplay.Rotation;
            _sensorOrientation = (int)characteristics.Get(CameraCharacteristics.SensorOrientation);
            bool swappedDimensions = false;
            // Dimensions are swapped when the sensor and display axes differ, for example display
            // rotation 0 with a 90-degree sensor.
            switch (displayRotation)
            {
                case SurfaceOrientation.Rotation0:
                case SurfaceOrientation.Rotation180:
                    if (_sensorOrientation == 90 || _sensorOrientation == 270)
                    {
                        swappedDimensions = true;
                    }
                    break;
                case SurfaceOrientation.Rotation90:
                case SurfaceOrientation.Rotation270:
                    if (_sensorOrientation == 0 || _sensorOrientation == 180)
                    {
                        swappedDimensions = true;
                    }
                    break;
                default:
                    Log.Error(nameof(CameraDroid), "Display rotation is invalid: " + displayRotation);
                    break;
            }

            // Display size in pixels, swapped along with the view size when needed and then
            // clamped to 1920x1080.
            DisplayInfo displaySize = DeviceDisplay.MainDisplayInfo;

            var rotatedPreviewWidth = width;
            var rotatedPreviewHeight = height;
            var maxPreviewWidth = (int)displaySize.Width;
            var maxPreviewHeight = (int)displaySize.Height;

            if (swappedDimensions)
            {
                rotatedPreviewWidth = height;
                rotatedPreviewHeight = width;
                maxPreviewWidth = (int)displaySize.Height;
                maxPreviewHeight = (int)displaySize.Width;
            }

            if (maxPreviewWidth > MAX_PREVIEW_WIDTH)
            {
                maxPreviewWidth = MAX_PREVIEW_WIDTH;
            }

            if (maxPreviewHeight > MAX_PREVIEW_HEIGHT)
            {
                maxPreviewHeight = MAX_PREVIEW_HEIGHT;
            }

            // Chooses among the sizes the camera can write into a SurfaceTexture, matched to the
            // capture aspect ratio.
            PreviewSize = GetOptimalPreviewSize(map.GetOutputSizes(Java.Lang.Class.FromType(typeof(SurfaceTexture))), maxPreviewWidth, maxPreviewHeight, captureSize);

            // Landscape uses width:height; portrait uses height:width so that the view matches the
            // upright preview.
            Android.Content.Res.Orientation orientation = Resources.Configuration.Orientation;
            if (orientation == Android.Content.Res.Orientation.Landscape)
            {
                _cameraTexture.SetAspectRatio(PreviewSize.Width, PreviewSize.Height);
            }
            else
            {
                _cameraTexture.SetAspectRatio(PreviewSize.Height, PreviewSize.Width);
            }
        }

        /// <summary>
        /// Keeps the sizes whose width/height ratio is within the tolerance of the capture ratio
        /// and picks the one whose height is closest to 1080; if none fits, the tolerance grows by
        /// 0.1 per pass. Example: capture 4000x3000 (1.333), sizes 1920x1080 (1.778, skipped),
        /// 1440x1080 (difference 0) and 1280x960 (difference 120) give 1440x1080.
        /// </summary>
        Size GetOptimalPreviewSize(Size[] sizes, int height, int width, Size captureSize)
        {
            // A null size array gives a null PreviewSize.
            if (sizes == null)
                return null;

            var aspectTolerance = 0.1;
            var cameraRatio = (double)captureSize.Width / (double)captureSize.Height;
            var targetHeight = MAX_PREVIEW_HEIGHT;
            Size optimalSize = null;
            var minDiff = double.MaxValue;

            while (optimalSize is null)
            {
                foreach (Size size in sizes)
                {
                    var previewRatio = (double)size.Width / (double)size.Height;
                    if (System.Math.Abs(previewRatio - cameraRatio) > aspectTolerance)
                        continue;

                    if (System.Math.Abs(size.Height - targetHeight) < minDiff)
                    {
                        optimalSize = size;
                        minDiff = System.Math.Abs(size.Height - targetHeight);
                    }
                }
                if (optimalSize is null)
                    aspectTolerance += 0.1f;
            }
            return optimalSize;
        }

        private int GetOrientation(int rotation)
        {
            // Maps display rotation 0,1,2,3 to 90,0,270,180 degrees.
            var compatibilityRotation = new SparseIntArray();
            compatibilityRotation.Append(0, 90);
            compatibilityRotation.Append(1, 0);
            compatibilityRotation.Append(2, 270);
            compatibilityRotation.Append(3, 180);

            // Example: rotation 0 with a 90-degree sensor gives (90+90+270)%360 = 90; rotation 1
            // gives (0+90+270)%360 = 0.
            var deviceOrientation = (compatibilityRotation.Get(rotation) + _sensorOrientation + 270) % 360;
            return deviceOrientation;
        }

        private void StartBackgroundThread()
        {
            // Ensure that there is not an older instance
            StopBackgroundThread();
            _backgroundThread = new HandlerThread("CameraBackground");
            _backgroundThread.Start();
            // The handler posts to the new thread's Looper; camera callbacks given this handler
            // run there.
            _backgroundHandler = new Handler(_backgroundThread.Looper);
        }

        private void StopBackgroundThread()
        {
            if (_backgroundThread is null)
                return;

            // QuitSafely lets messages already due run before the Looper quits, and Join waits for
            // the thread to end.
            _backgroundThread.QuitSafely();
            try
            {
                _backgroundThread.Join();
                // Fields are cleared only after a successful Join; if the wait is interrupted they
                // keep the old thread.
                _backgroundThread = null;
                _backgroundHandler = null;
            }
            catch (InterruptedException exception)
            {
                exception.PrintStackTrace();
            }
        }
    }

    /// <summary>
    /// Forwards device callbacks to CameraDroid; Camera must be assigned before the device is
    /// opened.
    /// </summary>
    public class CameraStateListener : CameraDevice.StateCallback
    {
        public CameraDroid Camera;
        public Action OnCameraClosed;

        public override void OnOpened(CameraDevice camera)
        {
            if (Camera is null)
                return;

            // Gives back the permit taken in OpenCamera before the device is stored and the
            // preview started.
            Camera.CameraOpenCloseLock.Release();
            Camera.CameraDevice = camera;
            Camera.StartPreview();
            Camera.OpeningCamera = false;
        }

        public override void OnClosed(CameraDevice camera)
        {
            base.OnClosed(camera);

            // Called after a close has completed, including the one started by CloseCamera.
            OnCameraClosed?.Invoke();
        }

        public override void OnDisconnected(CameraDevice camera)
        {
            if (Camera is null)
                return;

            // The device was lost, so it is closed and cleared, and another open is allowed.
            Camera.CameraOpenCloseLock.Release();
            camera.Close();
            Camera.CameraDevice = null;
            Camera.OpeningCamera = false;
        }

        public override void OnError(CameraDevice camera, [GeneratedEnum] CameraError error)
        {
            Camera.CameraOpenCloseLock.Release();
            camera.Close();
            if (Camera is null)
                return;

            Camera.CameraDevice = null;
            Camera.OpeningCamera = false;
        }
    }

    public class CompareSizesByArea : Java.Lang.Object, IComparator
    {
        public int Compare(Java.Lang.Object lhs, Java.Lang.Object rhs)
        {
            var lhsSize = (Size)lhs;
            var rhsSize = (Size)rhs;
            // Areas are multiplied as long so that large sizes don't overflow int; Signum reduces
            // the difference to -1, 0 or 1.
            return Long.Signum((long)lhsSize.Width * lhsSize.Height - (long)rhsSize.Width * rhsSize.Height);
        }
    }

    public class ImageAvailableListener : Java.Lang.Object, ImageReader.IOnImageAvailableListener
    {
        public event EventHandler<byte[]> Photo;

        public void OnImageAvailable(ImageReader reader)
        {
            Android.Media.Image image = null;

            try
            {
                image = reader.AcquireNextImage();
                // A JPEG image has a single plane holding the encoded bytes.
                var buffer = image.GetPlanes()[0].Buffer;
                var capacity = buffer.Capacity();
                // Copies the whole buffer capacity into a new managed array before raising Photo.
                var data = new byte[capacity];
                buffer.Get(data);

                Photo?.Invoke(this, data);
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // Closing the image frees the reader's only slot for the next capture.
                if (image is not null)
                    image.Close();
            }
        }
    }
}
