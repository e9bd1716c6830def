/*
 * Saves a base64-encoded PDF into a folder named after the app label in external storage, then
 * either opens it in a viewer or offers it to a share chooser. StoreAndHandleDocument first checks
 * the write-storage permission. If it is granted, the file is handled at once. Otherwise the name
 * and content are kept in fields, a rationale dialog may be shown, and the permission is
 * requested. OnRequestPermissionsResult resumes with the kept values and then clears them.
 * Subclasses supply the text keys for permission messages, and files reach other apps through a
 * FileProvider URI.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Android.Views;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Plugins.AppInteraction;
using MeltaVo.Core.Utils;
using MeltaVo.Core.ViewModels;
using System;
using System.Threading.Tasks;
using Environment = Android.OS.Environment;
using File = System.IO.File;
using Path = System.IO.Path;
using Java.IO;

namespace MeltaVo.Droid.Source.Fragments.Finance.TabFragments
{
    public abstract class FinanceDocumentDownloadingFragment<T> : BaseFinanceInfoFragment<T>
        where T : AbstractBaseViewModel
    {
        private const int OpendPdfRequestCode = 100;
        private const string MimeTypePDF = "application/pdf";
        private const string WriteExternalStoragePermission = Manifest.Permission.WriteExternalStorage;

        /// <summary>
        /// Pending file name and content, held only while a permission request is outstanding and
        /// cleared when its result arrives.
        /// </summary>
        private string mFileNamePdf;
        private string mBase64FileContent;

        public string OpenDocumentTitle { get; set; }

        /// <summary>
        /// Chooses open (true) or share (false) after the file is written. It is overwritten on
        /// each call, so a second call before a permission result replaces the choice.
        /// </summary>
        private bool mShouldOpenDocument;

        protected abstract string GetAskForPermissionRightsMessageKey();
        protected abstract string GetNoPermissionRightsMessageKey();

        public void StoreAndHandleDocument(string fileNamePdf, string base64FileContent, bool shouldOpenDocument = true)
        {
            // Pending values from an earlier call are dropped first, so the granted path leaves
            // nothing for a late permission result to pick up.
            mFileNamePdf = null;
            mBase64FileContent = null;
            mShouldOpenDocument = shouldOpenDocument;

            if (ContextCompat.CheckSelfPermission(Context, Manifest.Permission.WriteExternalStorage) == Permission.Granted)
            {
                HandlePdfDocument(fileNamePdf, base64FileContent);
            }
            else
            {
                mFileNamePdf = fileNamePdf;
                mBase64FileContent = base64FileContent;

                // When Android reports that a rationale should be shown, the user first sees an
                // action box whose button calls AskForPermissions; no request is made until they
                // tap it.
                if (ActivityCompat.ShouldShowRequestPermissionRationale(Activity, Manifest.Permission.WriteExternalStorage))
                {
                    var textService = DependencyUtils.Resolve<ITextService>();
                    var interactionService = DependencyUtils.Resolve<IAppInteraction>();
                    var option = new MessageOption(textService.Get("payments.askforpermissions.text"), AskForPermissions);

                    interactionService.ShowActionBox(
                        textService.Get("payments.nopermissions.title"),
                        textService.Get(GetAskForPermissionRightsMessageKey()),
                        option);

                    return;
                }

                AskForPermissions();
            }

            return;
        }

        /// <summary>
        /// Returns a completed Task so it can serve as the MessageOption action. The real outcome
        /// arrives later in OnRequestPermissionsResult.
        /// </summary>
        private Task AskForPermissions()
        {
            RequestPermissions(new[] { WriteExternalStoragePermission }, OpendPdfRequestCode);

            return Task.CompletedTask;
        }

        private void HandlePdfDocument(string fileNamePdf, string base64FileContent)
        {
            string localPath = WriteToLocalStorage(fileNamePdf, base64FileContent);

            // An empty path means the write failed, and the user has already been shown a message.
            if (string.IsNullOrEmpty(localPath))
                return;
           
            if (mShouldOpenDocument)
            {
                OpenPdf(localPath);
            }
            else
            {
                ShareLocalFile(localPath);
            }
        }

        private void ShareLocalFile(string localFilePath, string title = "")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(localFilePath))
                {
                    return;
                }

                var intent = new Intent();
                intent.SetFlags(ActivityFlags.ClearTop);
                intent.SetFlags(ActivityFlags.NewTask);
                intent.SetAction(Intent.ActionSend);
                intent.SetType("*/*");
                intent.PutExtra(Intent.ExtraStream, GetFileUri(localFilePath));
                // Lets the receiving app read the FileProvider URI placed in ExtraStream.
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                Intent chooserIntent = Intent.CreateChooser(intent, title);
                chooserIntent.SetFlags(ActivityFlags.ClearTop);
                chooserIntent.SetFlags(ActivityFlags.NewTask);
                // Started from the application context rather than the activity, which is why
                // NewTask is set on the chooser intent.
                Android.App.Application.Context.StartActivity(chooserIntent);
            }
            catch (Exception ex)
            {
                // Failures are only logged; the user gets no message.
                LogTrace.TaggedTrace(nameof(FinanceDocumentDownloadingFragment<T>), "ShareLocalFile exception", ex);
            }
        }

        private string GetOrCreateFilePath(string fileName)
        {
            // The final path is the external storage root, then a folder named after the app's
            // label, then fileName. CreateDirectory does nothing if the folder already exists.
            string folderPath =  Environment.ExternalStorageDirectory.AbsolutePath;

            string storageFolderPath = Path.Combine(folderPath, Activity.Application.ApplicationInfo.LoadLabel(Activity.Application.ApplicationContext.PackageManager));
            System.IO.Directory.CreateDirectory(storageFolderPath);

            string fileNameTemplate = fileName;
            var filePath = Path.Combine(storageFolderPath, fileNameTemplate);
            return filePath;
        }

        private string WriteToLocalStorage(string fileNamePdf, string base64FileContent)
        {
            try
            {
                // Invalid base64 throws FormatException, which neither catch block handles, so it
                // propagates to the caller.
                byte[] fileContentBytes = System.Convert.FromBase64String(base64FileContent);
                var filePath = GetOrCreateFilePath(fileNamePdf);
                // An existing file with the same name is overwritten.
                File.WriteAllBytes(filePath, fileContentBytes);

                return filePath;
            }
            catch (System.IO.IOException ex)
            {
                // I/O failures show the exception text and return an empty path, which makes
                // HandlePdfDocument stop.
                DependencyUtils.Resolve<IAppInteraction>()?.PopTextLong(ex.Message, false);
                return string.Empty;
            }
            catch (UnauthorizedAccessException)
            {
                DependencyUtils.Resolve<IAppInteraction>()?.PopTextLong(
                    DependencyUtils.Resolve<ITextService>().Get(GetNoPermissionRightsMessageKey()), false);
                return string.Empty;
            }
        }

        private void OpenPdf(string localPath)
        {
            Intent intent = new Intent(Intent.ActionView);           
            
            // The FileProvider URI is used instead of a file path so the viewer app can read the
            // file, with read access granted below.
            intent.SetDataAndType(GetFileUri(localPath), MimeTypePDF);
            intent.SetFlags(ActivityFlags.NoHistory);
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            Activity.StartActivity(Intent.CreateChooser(intent, OpenDocumentTitle));
        }

        private Android.Net.Uri GetFileUri(string localPath)
        {
            // The authority is the package name plus ".provider". It must match a FileProvider
            // declared in the manifest, or GetUriForFile throws.
            string packageName = Activity.PackageManager.GetPackageInfo(Activity.PackageName,0).PackageName;
            Android.Net.Uri uri = FileProvider.GetUriForFile(Activity, packageName + ".provider", new Java.IO.File(localPath));
            return uri;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Only the first permission and its result are examined; an empty result or a denial
            // shows the subclass's no-permission message.
            if (permissions.Length > 0 && permissions[0] == WriteExternalStoragePermission && grantResults[0] == Permission.Granted)
            {
                // Empty pending values mean no document is waiting, for example when the earlier
                // call already had permission, so a general error is shown instead.
                if (!string.IsNullOrEmpty(mFileNamePdf) && !string.IsNullOrEmpty(mBase64FileContent))
                {
                    HandlePdfDocument(mFileNamePdf, mBase64FileContent);
                }
                else
                {
                    DependencyUtils.Resolve<IAppInteraction>()?.PopTextLong(
                        DependencyUtils.Resolve<ITextService>().Get("service.generalerror.message"), false);
                }
            }
            else
            {
                DependencyUtils.Resolve<IAppInteraction>()?.PopTextLong(
                    DependencyUtils.Resolve<ITextService>().Get(GetNoPermissionRightsMessageKey()), false);
            }

            // Cleared in every outcome so that a later result cannot reprocess this document.
            mFileNamePdf = null;
            mBase64FileContent = null;
        }
    }
}
