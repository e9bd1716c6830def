/*
 * Drives the screen where a travel expense declaration for one week is filled in and submitted.
 * Prepare receives the week, and Initialize starts a declaration on the service; its success
 * callback stores the returned metadata and then loads the assignments, so both arrive through
 * callbacks. The user picks an assignment, enters an amount and adds attachments from the photo
 * picker, the camera or the file picker. Each of these paths checks the attachment limit and the
 * permissions, then passes a file path to ExpensesSubmitAttachmentsManager, which shares the
 * Attachments collection with this view model and reports messages back through
 * ShowToastWhenVisibleAsync. Every input that affects submitting recomputes SubmitButtonDisabled,
 * and a confirmed submit stores the updated week for the overview and closes the screen. Lifecycle
 * methods track visibility so that toasts raised while hidden are deferred, and the screen state
 * is saved to and restored from a bundle as JSON.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using MimeMapping;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using Xamarin.Essentials;
using MileFen.Core.Enums;
using MileFen.Core.Resources.ColorSets;
using MileFen.Core.Services.Dialogs;
using MeltaVo.Core.Code.Common;
using MeltaVo.Core.Code.Common.Services.Permissions;
using MeltaVo.Core.Code.Common.Services.Permissions.Model;
using MeltaVo.Core.Code.Common.Services.ServiceErrorHandling;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Code.Common.Services.Toast;
using MeltaVo.Core.Code.Common.Utils;
using MeltaVo.Core.Code.Common.Services.FileSystem;
using MeltaVo.Core.Code.Expenses.Common;
using MeltaVo.Core.Code.Expenses.Common.ExpensesService;
using MeltaVo.Core.Code.Expenses.ExpensesOverview;
using MeltaVo.Core.Code.Expenses.ExpensesPreview;
using MeltaVo.Core.Model;
using MeltaVo.Core.Model.Analytics;
using MeltaVo.Core.Services;
using MeltaVo.Core.Utils;
using Color = System.Drawing.Color;
using ToastDuration = MileFen.Core.Enums.ToastDuration;
using MvvmCross.Base;
using MileFen.Core.Utils.Molecules.InputFields;
using System.Collections.Generic;

namespace MeltaVo.Core.Code.Expenses.ExpensesSubmit
{
    [AllowedUserRole(UserRole.TravelExpenses)]
    public class ExpensesSubmitViewModel : BaseViewModel, IMvxViewModel<ExpensesWeek>
    {
        /// <summary>
        /// Event names sent to AnalyticsService from the commands and callbacks below. Each starts
        /// with the same prefix as AnalyticsComponentName.
        /// </summary>
        private const string _analyticsUploadFile = "expensessubmit.listitem.uploadfile.click";
        private const string _analyticsTakePhoto = "expensessubmit.listitem.takephoto.click";
        private const string _analyticsUploadPhoto = "expensessubmit.listitem.uploadphoto.click";
        private const string _analyticsSubmit = "expensessubmit.button.submit.click";
        private const string _analyticsSubmitConfirm = "expensessubmit.dialog.submit.confirm";
        private const string _analyticsSubmitCancel = "expensessubmit.dialog.submit.cancel";
        private const string _analyticsSubmitClose = "expensessubmit.dialog.submit.close";
        private const string _analyticsDeleteAttachment = "expensessubmit.button.attachment.delete";
        private const string _analyticsSubmitSuccess = "expensessubmit.submit.send.success";
        private const string _analyticsSubmitError = "expensessubmit.submit.send.error";
        private const string _analyticsStartSubmitSuccess = "expensessubmit.submit.start.success";
        private const string _analyticsStartSubmitError = "expensessubmit.submit.start.error";
        private const string _analyticsGetAssignmentsError = "expensessubmit.assignments.error";
        /// <summary>
        /// Added as the "override.label" value of the submit-confirm event only when the dialog's
        /// checkbox was ticked.
        /// </summary>
        private const string _analyticsDontShowAgain = "dialognevershowagain";

        /// <summary>
        /// Passed to the submit dialog as DontAskAgainKey, so the dialog service can tie the
        /// checkbox choice to this dialog.
        /// </summary>
        private const string _submitConfirmationDialogDontAskAgainKey = "expenses_submit_confirmation_dialog";

        private readonly IExpensesService _expensesService;
        private readonly IServiceErrorHandlingService _errorHandlingService;
        private readonly IAppToastService _toastService;
        private readonly IDialogService _dialogService;
        private readonly IServiceErrorHandlingService _serviceErrorHandlingService;
        private readonly IMvxJsonConverter _mvxJsonConverter;
        private readonly IDeviceInfoService _deviceInfoService;
        private readonly ITemporaryDataService _temporaryDataService;
        private readonly IFileSystemUtilService _fileSystemUtilService;
        /// <summary>
        /// Created in the constructor around the same Attachments instance, so every add, retry or
        /// state change it makes is visible to this view model without copying.
        /// </summary>
        private readonly ExpensesSubmitAttachmentsManager _attachmentsManager;
        private readonly IPermissionsService _permissionsService;
        /// <summary>
        /// Stays false until the first ViewAppeared. Toasts raised before then, for example by an
        /// early upload result, are deferred.
        /// </summary>
        private bool _isVisible = false;
        /// <summary>
        /// Holds the weak subscription to Attachments. It is live only between ViewAppearing and
        /// ViewDisappeared.
        /// </summary>
        private IDisposable _subscription;
        /// <summary>
        /// Pending toast recorded while the screen is hidden. It is run and cleared in
        /// ViewAppeared.
        /// </summary>
        private MvxAsyncCommand _showToastCommand = null;

        public const string AnalyticsComponentName = "expensessubmit";
        /// <summary>
        /// Temporary-storage key under which an ExpensesSubmitNavigationParameter carrying the id
        /// of a deleted attachment is loaded in CheckIfAttachmentIsDeletedInPreview.
        /// </summary>
        public const string StorageKeyDocumentIdOfDeletedAttachment = "KeyDocumentIdOfDeletedAttachment";

        /// <summary>
        /// Filled from the assignments callback or from a restored bundle, each time replaced as a
        /// whole on the main thread. Nothing subscribes to its changes.
        /// </summary>
        public MvxObservableCollection<ExpensesAssignment> Assignments { get; } = new MvxObservableCollection<ExpensesAssignment>();
        /// <summary>
        /// Shared with the attachments manager. While subscribed, every change runs
        /// OnAttachmentsChanged, which refreshes the button and the empty-list label.
        /// </summary>
        public MvxObservableCollection<ExpensesAttachment> Attachments { get; } = new MvxObservableCollection<ExpensesAttachment>();

        private ExpensesWeek _expensesWeek;
        private ExpensesMetadata _expensesMetadata;
        private string _photoPath;
        private string _screenTitle;
        private decimal _travelExpensesAmount;
        private ExpensesAssignment _selectedAssignment;
        private bool _noDocumentsTextHidden;
        /// <summary>
        /// Starts as true, so the submit button is disabled until metadata, an assignment and a
        /// positive amount are present.
        /// </summary>
        private bool _submitButtonDisabled = true;
        /// <summary>
        /// Wraps the running submit so the view can bind to its state. It is assigned only from the
        /// submit-confirm delegate.
        /// </summary>
        private MvxNotifyTask _submitTask;

        #region Strings
        /// <summary>
        /// Each text property calls TextService on every read. Nothing is cached, so the values
        /// always come straight from the text service.
        /// </summary>
        private string _submitConfirmDialogTitle => TextService.Get("expenses.submit.dialogsubmit.title", TextType.Title);
        private string _submitConfirmDialogText => TextService.Get("expenses.submit.dialogsubmit.body", TextType.Body);
        private string _submitConfirmYesButtonText => TextService.Get("expenses.submit.dialogsubmit.button.confirm.action", TextType.Action);
        private string _submitConfirmNoButtonText => TextService.Get("expenses.submit.dialogsubmit.button.cancel.action", TextType.Action);
        private string _submitDontAskAgainText => TextService.Get("expenses.submit.dialogsubmit.dontaskagain.label", TextType.Label);

        private string _goBackConfirmDialogTitle => TextService.Get("expenses.submit.dialoggoback.title", TextType.Title);
        private string _goBackConfirmDialogText => TextService.Get("expenses.submit.dialoggoback.body", TextType.Body);
        private string _goBackConfirmYesButtonText => TextService.Get("expenses.submit.dialoggoback.button.confirm.action", TextType.Action);
        private string _goBackConfirmNoButtonText => TextService.Get("expenses.submit.dialoggoback.button.cancel.action", TextType.Action);

        private string _generalErrorText => TextService.Get("service.generalerror.label", TextType.Label);
        private string _unauthorizedAccessErrorText => TextService.Get("expenses.submit.error.unauthorizedaccess.label", TextType.Label);
        /// <summary>
        /// The limit is formatted into the text. With null metadata the argument is null, and
        /// string.Format inserts an empty string in its place.
        /// </summary>
        private string _maxAttachmentsReachedText => string.Format(TextService.Get("expenses.submit.error.maxattachments.label", TextType.Label), ExpensesMetadata?.MaxAllowedAttachments);
        private string _declarationSubmittedSuccessText => TextService.Get("expenses.submit.success.label", TextType.Label);
        private string _openOSAppSettingsText => TextService.Get("expenses.submit.open.settings.action", TextType.Action);
        private string _notGrantedToTakeAPhotoText => TextService.Get("expenses.submit.not.granted.for.camera.label", TextType.Label);
        private string _notGrantedToAccessFilesystemText => TextService.Get("expenses.submit.not.granted.for.filesystem.label", TextType.Label);
        private string _takingAPhotoIsNotSupportedText => TextService.Get("expenses.submit.camera.not.supported.label", TextType.Label);
        private string _selectingAPhotoIsNotSupportedText => TextService.Get("expenses.submit.gallery.not.supported.label", TextType.Label);

        /// <summary>
        /// A new delegate is built on every read; nothing relies on its identity.
        /// </summary>
        private Func<bool, Task> _submitConfirmCommand => new Func<bool, Task>(isChecked =>
        {
            // The submit runs through SubmitTask instead of being awaited here, so the dialog
            // callback returns at once and the view can bind to the task's running and faulted
            // state.
            SubmitTask = MvxNotifyTask.Create(ExecuteSubmitConfirmCommand(isChecked));
            return Task.CompletedTask;
        });
        /// <summary>
        /// Like the submit delegate, a new instance is built on every read. It always runs
        /// OnConfirmGoBack, which ignores the checkbox value.
        /// </summary>
        private Func<bool, Task> _goBackConfirmCommand => new Func<bool, Task>(OnConfirmGoBack);

        private string _storagePermissionButtonText => TextService.Get("expenses.submit.settings.storage.askforpermissions.action", TextType.Default);
        private string _storagePermissionTitleText => TextService.Get("expenses.submit.settings.storage.nopermissions.title", TextType.Default);
        /// <summary>
        /// The app name, looked up under "main.app.name", fills the placeholder of the permission
        /// body text. The two sibling message texts below follow the same pattern.
        /// </summary>
        private string _storagePermissionMessagetext => string.Format(TextService.Get("expenses.submit.settings.storage.askforpermissions.body", TextType.Default), TextService.Get("main.app.name", TextType.Default));
        private string _storageGalleryPermissionButtonText => TextService.Get("expenses.submit.settings.storage.gallery.askforpermissions.action", TextType.Default);
        private string _storageGalleryPermissionTitleText => TextService.Get("expenses.submit.settings.storage.gallery.nopermissions.title", TextType.Default);
        private string _storageGalleryPermissionMessagetext => string.Format(TextService.Get("expenses.submit.settings.storage.gallery.askforpermissions.body", TextType.Default), TextService.Get("main.app.name", TextType.Default));
        private string _cameraAndStoragePermissionsButtonText => TextService.Get("expenses.submit.settings.storageandcamera.askforpermissions.action", TextType.Default);
        private string _cameraAndStoragePermissionsTitleText => TextService.Get("expenses.submit.settings.storageandcamera.nopermissions.title", TextType.Default);
        private string _cameraAndStoragePermissionsMessagetext => string.Format(TextService.Get("expenses.submit.settings.storageandcamera.askforpermissions.body", TextType.Default), TextService.Get("main.app.name", TextType.Default));

        /// <summary>
        /// The key is built from the enum member's name, so ExpensesType.Travel gives
        /// "expenses.declaration.type.Travel.title".
        /// </summary>
        public string TravelExpensesTypeTitle => TextService.Get($"expenses.declaration.type.{ExpensesType.Travel}.title", TextType.Title);
        public string AssignmentText => TextService.Get("expenses.submit.assignment.title", TextType.Title);
        public string AssignmentHintText => TextService.Get("expenses.submit.assignment.hint.label", TextType.Label);
        public string TotalTravelExpensesText => TextService.Get("expenses.submit.total.title", TextType.Title);
        public string TravelExpensesAmountHintText => TextService.Get("expenses.submit.total.hint.label", TextType.Label);
        public string UploadTitle => TextService.Get("expenses.submit.attachments.title", TextType.Title);
        /// <summary>
        /// The week number fills the placeholder. When no week is set, the null argument is
        /// formatted as an empty string.
        /// </summary>
        public string UploadDescription => string.Format(TextService.Get("expenses.submit.attachments.body", TextType.Body), ExpensesWeek?.WeekNumber);
        public string UploadPhotoText => TextService.Get("expenses.submit.attachments.uploadphoto.action", TextType.Action);
        public string TakePhotoText => TextService.Get("expenses.submit.attachments.takephoto.action", TextType.Action);
        public string UploadFileText => TextService.Get("expenses.submit.attachments.uploadfile.action", TextType.Action);
        public string NoDocumentsText => TextService.Get("expenses.submit.attachments.noattachments.label", TextType.Label);
        public string SubmitButtonText => TextService.Get("expenses.submit.button.submit.action", TextType.Action);

        /// <summary>
        /// Image resource names the view binds to. They are returned as-is and not looked up here.
        /// </summary>
        public string ImageResourceDocument => "docs_document";
        public string ImageResourceCamera => "basic_camera";
        public string ImageResourceDocumentPdf => "docs_document_pdf";
        public string ImageResourceExternal => "basic_external";

        /// <summary>
        /// Digit limit the view applies to the amount input field. This view model does not check
        /// it itself.
        /// </summary>
        public int TravelExpensesAmountMaxDigits => 4;

        public Color BrandTextColor => ColorSetsBrand.BrandSet1;
        public Color NoDocumentsTextColor => ColorSetsShady.ShadySet17;
        public Color RightImageTintColor => ColorSetsShady.ShadySet1;
        #endregion

        /// <summary>
        /// The setter raises no change notification for ExpensesWeek itself. Only the derived
        /// ScreenTitle is announced, and a null week gives a null title.
        /// </summary>
        public ExpensesWeek ExpensesWeek
        {
            get => _expensesWeek;
            set
            {
                _expensesWeek = value;
                ScreenTitle = value?.ToString();
            }
        }
        /// <summary>
        /// The value is forwarded to the attachments manager, so both objects read the same
        /// metadata, including the attachment limit. No change notification is raised for this
        /// property.
        /// </summary>
        public ExpensesMetadata ExpensesMetadata
        {
            get => _expensesMetadata;
            set
            {
                _expensesMetadata = value;
                if (_attachmentsManager != null)
                {
                    _attachmentsManager.ExpensesMetadata = value;
                }
            }
        }
        /// <summary>
        /// Written by SetPhotoPathAsync and read immediately afterwards in the take-photo path. It
        /// raises no notification, because the view does not need it.
        /// </summary>
        public string PhotoPath
        {
            get
            {
                return _photoPath;
            }
            set
            {
                _photoPath = value;
            }
        }

        /// <summary>
        /// Each command property returns a new MvxAsyncCommand on every read, wrapping the matching
        /// Execute method below.
        /// </summary>
        public IMvxAsyncCommand UploadPhotoClickedCommand => new MvxAsyncCommand(ExecuteUploadPhotoClickedCommand);
        public IMvxAsyncCommand TakePhotoClickedCommand => new MvxAsyncCommand(ExecuteTakePhotoClickedCommand);
        public IMvxAsyncCommand UploadFileClickedCommand => new MvxAsyncCommand(ExecuteUploadFileClickedCommand);
        public IMvxAsyncCommand<ExpensesAttachment> PreviewExpensesAttachmentCommand => new MvxAsyncCommand<ExpensesAttachment>(ExecutePreviewExpensesAttachmentCommand);
        public IMvxAsyncCommand<ExpensesAttachment> DeleteExpensesAttachmentCommand => new MvxAsyncCommand<ExpensesAttachment>(ExecuteDeleteExpensesAttachmentCommand);
        public IMvxAsyncCommand<ExpensesAttachment> CancelUploadExpensesAttachmentCommand => new MvxAsyncCommand<ExpensesAttachment>(ExecuteCancelUploadExpensesAttachmentCommand);
        public IMvxAsyncCommand<ExpensesAttachment> RetryUploadExpensesAttachmentCommand => new MvxAsyncCommand<ExpensesAttachment>(ExecuteRetryUploadExpensesAttachmentCommand);
        public IMvxAsyncCommand SubmitClickedCommand => new MvxAsyncCommand(ExecuteSubmitClickedCommand);

        /// <summary>
        /// Set through the ExpensesWeek setter, so restoring or preparing a week updates the title.
        /// </summary>
        public string ScreenTitle
        {
            get => _screenTitle;
            set
            {
                _screenTitle = value;
                RaisePropertyChanged(() => ScreenTitle);
            }
        }
        public decimal TravelExpensesAmount
        {
            get
            {
                return _travelExpensesAmount;
            }
            set
            {
                _travelExpensesAmount = value;
                RaisePropertyChanged(() => TravelExpensesAmount);
                // Every input that affects submit eligibility recomputes SubmitButtonDisabled in
                // its setter, so the button state never has to be polled.
                SubmitButtonDisabled = ShouldSubmitButtonBeDisabled();
            }
        }
        public ExpensesAssignment SelectedAssignment
        {
            get
            {
                return _selectedAssignment;
            }
            set
            {
                _selectedAssignment = value;
                RaisePropertyChanged(() => SelectedAssignment);
                SubmitButtonDisabled = ShouldSubmitButtonBeDisabled();
            }
        }
        /// <summary>
        /// The notification is raised on every set, even when the value is unchanged, because each
        /// recomputation assigns the property.
        /// </summary>
        public bool SubmitButtonDisabled
        {
            get
            {
                return _submitButtonDisabled;
            }
            set
            {
                _submitButtonDisabled = value;
                RaisePropertyChanged(() => SubmitButtonDisabled);
            }
        }
        public bool NoDocumentsTextHidden
        {
            get
            {
                return _noDocumentsTextHidden;
            }
            set
            {
                _noDocumentsTextHidden = value;
                RaisePropertyChanged(() => NoDocumentsTextHidden);
            }
        }
        /// <summary>
        /// SetProperty raises a change notification only when a different task instance is
        /// assigned.
        /// </summary>
        public MvxNotifyTask SubmitTask
        {
            get => _submitTask;
            private set => SetProperty(ref _submitTask, value);
        }

        /// <summary>
        /// Only the attachments manager is built here. Its metadata arrives later through the
        /// ExpensesMetadata setter, once the declaration has started or the bundle has been
        /// restored.
        /// </summary>
        public ExpensesSubmitViewModel(IExpensesService expensesService,
            IServiceErrorHandlingService errorHandlingService,
            IAppToastService toastService,
            IDialogService dialogService,
            IServiceErrorHandlingService serviceErrorHandlingService,
            IMvxJsonConverter mvxJsonConverter,
            IDeviceInfoService deviceInfoService,
            ITemporaryDataService temporaryDataService,
            IFileSystemUtilService fileSystemUtilService,
            IPermissionsService permissionsService)
        {
            _expensesService = expensesService;
            _errorHandlingService = errorHandlingService;
            _toastService = toastService;
            _dialogService = dialogService;
            _serviceErrorHandlingService = serviceErrorHandlingService;
            _mvxJsonConverter = mvxJsonConverter;
            _deviceInfoService = deviceInfoService;
            _temporaryDataService = temporaryDataService;
            _fileSystemUtilService = fileSystemUtilService;
            _attachmentsManager = new ExpensesSubmitAttachmentsManager(
                Attachments,
                ShowToastWhenVisibleAsync);
            _permissionsService = permissionsService;
        }

        /// <summary>
        /// Each piece of state is saved as a JSON string under its own key, and only when it is
        /// present. If the converter is null, the key is still written but holds null, which
        /// ReloadFromBundle skips as empty.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            if (bundle == null) return;

            if (ExpensesWeek != null)
            {
                bundle.Data["ExpensesWeek"] = _mvxJsonConverter?.SerializeObject(ExpensesWeek);
            }
            if (ExpensesMetadata != null)
            {
                bundle.Data["ExpensesMetadata"] = _mvxJsonConverter?.SerializeObject(ExpensesMetadata);
            }
            if (Assignments != null)
            {
                bundle.Data["Assignments"] = _mvxJsonConverter?.SerializeObject(Assignments);
            }
            if (SelectedAssignment != null)
            {
                bundle.Data["SelectedAssignment"] = _mvxJsonConverter?.SerializeObject(SelectedAssignment);
            }
            // A zero amount is not written, so after a restore the amount stays at its default of
            // zero, which is the same value.
            if (TravelExpensesAmount != default)
            {
                // The decimal is stored as text and parsed back in ReloadFromBundle through
                // FinanceInputFieldUtils.TryConvertToDecimal.
                bundle.Data["TravelExpensesAmount"] = TravelExpensesAmount.ToString();
            }
            if (Attachments != null)
            {
                bundle.Data["Attachments"] = _mvxJsonConverter?.SerializeObject(Attachments);
            }
        }
        /// <summary>
        /// Each key is restored on its own, and a missing or empty key leaves that field as it is.
        /// Values go through the public setters, so the title is rebuilt, the metadata reaches the
        /// attachments manager, and the amount and assignment setters recompute the button.
        /// </summary>
        protected override void ReloadFromBundle(IMvxBundle state)
        {
            if (state?.Data == null) return;

            if (state.Data.ContainsKey("ExpensesWeek"))
            {
                string expensesWeekString = state.Data["ExpensesWeek"];
                if (!string.IsNullOrEmpty(expensesWeekString))
                {
                    ExpensesWeek = _mvxJsonConverter?.DeserializeObject<ExpensesWeek>(expensesWeekString);
                }
            }
            if (state.Data.ContainsKey("ExpensesMetadata"))
            {
                string expensesMetadataString = state.Data["ExpensesMetadata"];
                if (!string.IsNullOrEmpty(expensesMetadataString))
                {
                    // Assigning through the property also hands the restored metadata to the
                    // attachments manager.
                    ExpensesMetadata = _mvxJsonConverter?.DeserializeObject<ExpensesMetadata>(expensesMetadataString);
                }
            }
            if (state.Data.ContainsKey("Assignments"))
            {
                string assignmentsString = state.Data["Assignments"];
                if (!string.IsNullOrEmpty(assignmentsString))
                {
                    List<ExpensesAssignment> restoredAssignments = _mvxJsonConverter?.DeserializeObject<List<ExpensesAssignment>>(assignmentsString);
                    if (restoredAssignments != null)
                    {
                        // Collection replacement is marshalled to the main thread because bound
                        // views observe these collections, so the restored items may appear after
                        // this method has returned.
                        InvokeOnMainThread(() =>
                        {
                            Assignments?.ReplaceWith(restoredAssignments);
                        });
                    }
                }
            }
            if (state.Data.ContainsKey("SelectedAssignment"))
            {
                string selectedAssignment = state.Data["SelectedAssignment"];
                if (!string.IsNullOrEmpty(selectedAssignment))
                {
                    // The restored selection is deserialized separately from the restored
                    // Assignments list, so it is a different object from the matching list item.
                    SelectedAssignment = _mvxJsonConverter?.DeserializeObject<ExpensesAssignment>(selectedAssignment);
                }
            }
            if (state.Data.ContainsKey("TravelExpensesAmount"))
            {
                string travelExpensesAmount = state.Data["TravelExpensesAmount"];
                if (!string.IsNullOrEmpty(travelExpensesAmount))
                {
                    decimal amount = 0;
                    // A value that cannot be parsed is dropped silently, so the amount keeps its
                    // previous value.
                    if (FinanceInputFieldUtils.TryConvertToDecimal(travelExpensesAmount, out amount))
                    {
                        TravelExpensesAmount = amount;
                    }
                }
            }
            if (state.Data.ContainsKey("Attachments"))
            {
                string attachmentsString = state.Data["Attachments"];
                if (!string.IsNullOrEmpty(attachmentsString))
                {
                    List<ExpensesAttachment> restoredAttachments = _mvxJsonConverter?.DeserializeObject<List<ExpensesAttachment>>(attachmentsString);
                    if (restoredAttachments != null)
                    {
                        InvokeOnMainThread(() =>
                        {
                            // Restored attachments keep their serialized State, so any item that
                            // was not Uploaded when saved still blocks submit after the restore.
                            Attachments?.ReplaceWith(restoredAttachments);
                        });
                    }
                }
            }

            // This is computed once after every field has been restored, because Assignments and
            // Attachments are replaced asynchronously and the per-setter recomputation may have
            // run against stale lists.
            SubmitButtonDisabled = ShouldSubmitButtonBeDisabled();
        }

        /// <summary>
        /// The subscription is renewed on every appearance and disposed in ViewDisappeared, so
        /// OnAttachmentsChanged runs only while the screen is shown.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // The previous subscription is disposed before subscribing again, so repeated
            // appearances never stack handlers on Attachments.
            _subscription?.Dispose();
            _subscription = null;
            // MvvmCross's WeakSubscribe holds the handler weakly, so the subscription does not
            // keep this view model alive. The returned IDisposable ends it.
            _subscription = Attachments.WeakSubscribe(OnAttachmentsChanged);

            // iOS checks for a deletion made in the preview on ViewAppearing and Android on
            // ViewAppeared; both paths call the same check, only at different points in the
            // lifecycle.
            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.iOS)
            {
                CheckIfAttachmentIsDeletedInPreview();
            }
        }

        /// <summary>
        /// Visibility is switched on here rather than in ViewAppearing, so a deferred toast is
        /// shown only once the view has fully appeared.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // _isVisible must be set before the deferred toast runs; otherwise
            // ShowToastWhenVisibleAsync would defer the message again.
            _isVisible = true;
            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
            {
                CheckIfAttachmentIsDeletedInPreview();
            }

            // Only the most recent deferred toast survives, because each deferral overwrites
            // _showToastCommand.
            _showToastCommand?.Execute();
            _showToastCommand = null;
        }

        /// <summary>
        /// After the subscription is disposed, changes made to Attachments while hidden do not run
        /// OnAttachmentsChanged. UploadFileForPath refreshes the label and the button itself.
        /// </summary>
        public override void ViewDisappeared()
        {
            base.ViewDisappeared();


            // While this is false, toasts are stored rather than shown. The attachment manager
            // relies on this when an upload finishes while another screen is on top.
            _isVisible = false;

            _subscription?.Dispose();
            _subscription = null;
        }

        public override string GetAnalyticsComponentName() => AnalyticsComponentName;
        /// <summary>
        /// MvvmCross calls this before Initialize. The week set here is the one passed to
        /// StartTravelDeclarationAsync.
        /// </summary>
        public void Prepare(ExpensesWeek parameter)
        {
            ExpensesWeek = parameter;

            // With no week the screen cannot start a declaration, so it closes with an error. This
            // runs on a background task because Prepare is synchronous.
            if (ExpensesWeek == null)
            {
                // The task is not awaited, so Prepare returns at once and the toast and close run
                // while navigation continues.
                Task.Run(async () =>
                {
                    await CloseScreenWithError(ServiceStatus.Error);
                });
            }
        }
        /// <summary>
        /// StartTravelDeclarationAsync reports its result only through the two callbacks. If it
        /// fails, OnStartDeclarationFailureAsync closes the screen, and the remaining
        /// initialization still runs once the call returns.
        /// </summary>
        public override async Task Initialize()
        {
            // The declaration is started before base initialization. Success then chains into
            // loading the assignments, so ExpensesMetadata and Assignments are filled by callbacks
            // and not by this await.
            await _expensesService.StartTravelDeclarationAsync(
                ExpensesWeek,
                OnStartDeclarationSuccessAsync,
                OnStartDeclarationFailureAsync);

            await base.Initialize();

            // The attachment cache is cleared on entry so that files left over from an earlier
            // session are not reused.
            await ExpensesAttachmentCacheUtils.ClearAttachmentsCacheAsync();
        }
        /// <summary>
        /// Replaces the default back behaviour, so the user confirms before attachments that were
        /// already uploaded are left behind.
        /// </summary>
        protected override async Task ExecuteBackCommand()
        {
            // With no attachments there is nothing to lose, so the screen leaves without asking
            // for confirmation.
            if (Attachments.Count == 0)
            {
                // The false argument stands for an unticked checkbox. The go-back handler does not
                // read it.
                await _goBackConfirmCommand.Invoke(false);
            }
            else
            {
                var dialogSettings = new DialogSettings
                {
                    TitleText = _goBackConfirmDialogTitle,
                    BodyText = _goBackConfirmDialogText,
                    PositiveButtonText = _goBackConfirmYesButtonText,
                    NegativeButtonText = _goBackConfirmNoButtonText
                };
                // The negative callback does nothing, so choosing cancel keeps the user on the
                // screen.
                await _dialogService.ShowDoubleButtonDialog(dialogSettings, _goBackConfirmCommand, _ => Task.CompletedTask);
            }
        }
        private async Task OnConfirmGoBack(bool isChecked)
        {
            // The cache is cleared before leaving, because locally stored copies of the picked
            // files are not needed after the screen closes.
            await ExpensesAttachmentCacheUtils.ClearAttachmentsCacheAsync();
            await base.ExecuteBackCommand();
        }

        /// <summary>
        /// This is the first link of the start chain: start succeeds, metadata is stored, then the
        /// assignments are requested with the new DeclarationId.
        /// </summary>
        private async Task OnStartDeclarationSuccessAsync(ExpensesMetadata metadata)
        {
            // A success callback without metadata is treated as a failure, since DeclarationId is
            // needed for every later call.
            if (metadata == null)
            {
                await CloseScreenWithError(ServiceStatus.Error);
                return;
            }
            ExpensesMetadata = metadata;

            AnalyticsService.Send(_analyticsStartSubmitSuccess, new AnalyticsOverrideDictionary
            {
                { "override.category", GetAnalyticsComponentName() }
            });

            // The assignments arrive through OnGetAssignmentsSuccessAsync or
            // OnGetAssignmentsFailureAsync. A failure here only reports the error and keeps the
            // screen open.
            await _expensesService.GetAssignmentsAsync(
                metadata.DeclarationId,
                OnGetAssignmentsSuccessAsync,
                OnGetAssignmentsFailureAsync);
        }
        /// <summary>
        /// A failed start closes the screen after the error toast, because nothing on the screen
        /// works without a declaration.
        /// </summary>
        private async Task OnStartDeclarationFailureAsync(ServiceStatus serviceStatus)
        {
            AnalyticsService.Send(_analyticsStartSubmitError, new AnalyticsOverrideDictionary
            {
                { "override.category", GetAnalyticsComponentName() }
            });

            await CloseScreenWithError(serviceStatus);
        }
        /// <summary>
        /// Assignments has no change subscription, so this replacement does not refresh the button.
        /// The button is recomputed the next time an assignment is selected or another input
        /// changes.
        /// </summary>
        private async Task OnGetAssignmentsSuccessAsync(List<ExpensesAssignment> assignments)
        {
            await InvokeOnMainThreadAsync(() => { Assignments.ReplaceWith(assignments); });
        }
        /// <summary>
        /// The success toast uses the overview's component name, the same one CloseScreenWithError
        /// uses, rather than this screen's AnalyticsComponentName.
        /// </summary>
        private async Task OnSubmitSuccessAsync(SubmitExpensesDeclarationResultType arg)
        {
            AnalyticsService.Send(_analyticsSubmitSuccess);

            await _toastService.ShowToast(
                _declarationSubmittedSuccessText,
                "expensesoverview",
                ToastState.Info);

            if (ExpensesWeek != null)
            {
                var expensesOverviewNavigationParameter = new ExpensesOverviewNavigationParameter();
                expensesOverviewNavigationParameter.UpdatedExpensesWeekAsJson = _mvxJsonConverter.SerializeObject(ExpensesWeek);
                // The updated week is handed to the overview through temporary storage under the
                // key "UpdatedExpensesWeek", so the overview can refresh without reloading.
                await _temporaryDataService?.StoreSelection("UpdatedExpensesWeek", expensesOverviewNavigationParameter);
            }

            // The screen closes after the toast and the hand-off to the overview, so the overview
            // can read the stored week when it returns.
            await NavigationService.Close(this);
        }

        /// <summary>
        /// Unlike a failed start, a failed submit leaves the screen open, so the user can try
        /// again.
        /// </summary>
        private async Task OnSubmitFailureAsync(ServiceStatus serviceStatus)
        {
            AnalyticsService.Send(_analyticsSubmitError);

            await _errorHandlingService.HandleErrorServiceResponse(serviceStatus);
        }
        private async Task OnGetAssignmentsFailureAsync(ServiceStatus serviceStatus)
        {
            AnalyticsService.Send(_analyticsGetAssignmentsError);

            await _errorHandlingService.HandleErrorServiceResponse(serviceStatus);
        }

        /// <summary>
        /// The error toast is awaited before the close. It carries the message that the error
        /// handling service maps from the status.
        /// </summary>
        private async Task CloseScreenWithError(ServiceStatus status)
        {
            await _toastService.ShowToast(
                _errorHandlingService.GetMessageForServiceError(status),
                "expensesoverview",
                ToastState.Error);

            await NavigationService.Close(this);
        }
        /// <summary>
        /// The empty-list label is hidden as soon as there is at least one attachment, whatever
        /// that attachment's upload state.
        /// </summary>
        private void OnAttachmentsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SubmitButtonDisabled = ShouldSubmitButtonBeDisabled();
            NoDocumentsTextHidden = Attachments.Count != 0;
        }
        /// <summary>
        /// Used as the attachments manager's toast callback. It defaults to a long duration.
        /// </summary>
        private async Task ShowToastWhenVisibleAsync(string text, ToastState toastState)
        {
            await ShowToastWhenVisibleAsync(text, toastState, ToastDuration.Long);
        }
        /// <summary>
        /// A toast raised while the screen is hidden is kept and shown on the next ViewAppeared;
        /// only the latest one is kept.
        /// </summary>
        private async Task ShowToastWhenVisibleAsync(string text, ToastState toastState, ToastDuration toastDuration)
        {
            if (_isVisible)
            {
                await _toastService.ShowToast(text, AnalyticsComponentName, toastState, toastDuration);
            }
            else
            {
                _showToastCommand = new MvxAsyncCommand(async () =>
                {
                    await _toastService.ShowToast(text, AnalyticsComponentName, toastState, toastDuration);
                });
            }
        }

        #region Commands
        /// <summary>
        /// Flow: limit check, storage permission with the gallery texts, FilePicker selection, then
        /// upload. For example, with MaxAllowedAttachments 5 and 5 attachments listed, only the
        /// limit toast is shown and no permission is requested.
        /// </summary>
        private async Task ExecuteUploadPhotoClickedCommand()
        {
            AnalyticsService.Send(_analyticsUploadPhoto);

            try
            {
                // This reads ExpensesMetadata without a null check. If the declaration has not
                // started yet, the exception is caught below and a general error is shown.
                if (Attachments.Count >= ExpensesMetadata.MaxAllowedAttachments)
                {
                    await ShowToastWhenVisibleAsync(_maxAttachmentsReachedText, ToastState.Error);
                    return;
                }

                AppPermissionStatus permissionResult = await _permissionsService.RequestPermissionAsync(AppPermission.StorageWrite,
                    _storageGalleryPermissionTitleText, _storageGalleryPermissionMessagetext, _storageGalleryPermissionButtonText);
                if (permissionResult != AppPermissionStatus.Granted)
                {
                    await ShowToastWhenVisibleAsync(_notGrantedToAccessFilesystemText, ToastState.Error);
                    return;
                }

                var file = await FilePicker.PickAsync();
                // A null file means the user cancelled the picker, so no error is shown.
                if (file == null)
                {
                    return;
                }
                if (string.IsNullOrEmpty(file?.FullPath))
                {
                    await ShowToastWhenVisibleAsync(_generalErrorText, ToastState.Error);
                    return;
                }

                string fileName = file.FileName;
                // The MIME type is derived from the file name's extension by MimeMapping, so
                // "receipt.pdf" maps to "application/pdf".
                string mimeType = MimeUtility.GetMimeMapping(fileName);
                // The picker's own path is passed through directly. Unlike the file-upload path,
                // no cached copy is made here.
                await UploadFileForPath(fileName, mimeType, file.FullPath);
            }
            catch (Exception)
            {
                await ShowToastWhenVisibleAsync(_generalErrorText, ToastState.Error);
            }
        }
        /// <summary>
        /// Flow: limit check, combined camera and storage permission request, capture-support
        /// check, capture, local path resolution, then upload.
        /// </summary>
        private async Task ExecuteTakePhotoClickedCommand()
        {
            AnalyticsService.Send(_analyticsTakePhoto);

            try
            {
                if (Attachments.Count >= ExpensesMetadata.MaxAllowedAttachments)
                {
                    await ShowToastWhenVisibleAsync(_maxAttachmentsReachedText, ToastState.Error);
                    return;
                }

                // A photo needs both camera and storage permission. A permission missing from the
                // result counts as Unknown, which is treated as not granted.
                System.Collections.Generic.Dictionary<AppPermission, AppPermissionStatus> permissionsStatuses = await _permissionsService.RequestPermissionsAsync(
                    new AppPermission[] { AppPermission.Camera, AppPermission.StorageWrite},
                    _cameraAndStoragePermissionsTitleText, _cameraAndStoragePermissionsMessagetext, _cameraAndStoragePermissionsButtonText);

                AppPermissionStatus storagePermissionStatus = AppPermissionStatus.Unknown;
                AppPermissionStatus cameraPermissionStatus = AppPermissionStatus.Unknown;

                if (permissionsStatuses.ContainsKey(AppPermission.StorageWrite))
                {
                    storagePermissionStatus = permissionsStatuses[AppPermission.StorageWrite];
                }
                if (permissionsStatuses.ContainsKey(AppPermission.Camera))
                {
                    cameraPermissionStatus = permissionsStatuses[AppPermission.Camera];
                }

                if (cameraPermissionStatus != AppPermissionStatus.Granted 
                    || storagePermissionStatus != AppPermissionStatus.Granted)
                {
                    await ShowToastWhenVisibleAsync(_notGrantedToTakeAPhotoText, ToastState.Error);
                    return;
                }

                // This is checked only after the permissions were granted, so on a device without
                // capture support the user is still asked for permissions first.
                if (!MediaPicker.IsCaptureSupported)
                {
                    await ShowToastWhenVisibleAsync(_takingAPhotoIsNotSupportedText, ToastState.Error);
                    return;
                }

                // A null result is treated like a cancelled capture and returns without a message.
                var file = await MediaPicker.CapturePhotoAsync();
                if (file == null)
                {
                    return;
                }

                // On Android the captured file's own path is used. On other platforms the photo is
                // first loaded to a local path by MediaPickerUtils.
                await SetPhotoPathAsync(file);

                if (string.IsNullOrEmpty(PhotoPath))
                {
                    await ShowToastWhenVisibleAsync(_generalErrorText, ToastState.Error);
                    return;
                }

                // The name is taken from the resolved local path, not from the FileResult, because
                // the path may point to a loaded copy.
                string fileName = Path.GetFileName(PhotoPath);
                string mimeType = MimeUtility.GetMimeMapping(fileName);

                await UploadFileForPath(fileName, mimeType, PhotoPath);
            }
            catch
            {
                await ShowToastWhenVisibleAsync(_generalErrorText, ToastState.Error);
            }
        }
        /// <summary>
        /// Flow: limit check, storage permission, FilePicker selection, reading the bytes, an
        /// optional cache copy, a read-access probe and an existence check, then upload.
        /// </summary>
        private async Task ExecuteUploadFileClickedCommand()
        {
            AnalyticsService.Send(_analyticsUploadFile);

            try
            {
                if (Attachments.Count >= ExpensesMetadata.MaxAllowedAttachments)
                {
                    await ShowToastWhenVisibleAsync(_maxAttachmentsReachedText, ToastState.Error);
                    return;
                }

                AppPermissionStatus permissionResult = await _permissionsService.RequestPermissionAsync(AppPermission.StorageWrite, 
                    _storagePermissionTitleText, _storagePermissionMessagetext, _storagePermissionButtonText);
                if (permissionResult != AppPermissionStatus.Granted)
                {
                    await ShowToastWhenVisibleAsync(_notGrantedToAccessFilesystemText, ToastState.Error);
                    return;
                }

                var file = await FilePicker.PickAsync();
                if (file == null)
                {
                    return;
                }

                // The bytes are read right away because a content URI on Android may not be
                // readable later by path, so the file is copied into the cache from these bytes.
                Stream stream = await file.OpenReadAsync();
                // The whole file is held in memory as a byte array. It is used only when a cached
                // copy has to be written.
                byte[] fileBytes = ByteUtils.ConvertStreamToByteArray(stream);

                if (file == null || string.IsNullOrEmpty(file.FullPath) && stream == null)
                {
                    await ShowToastWhenVisibleAsync(_generalErrorText, ToastState.Error);
                    return;
                }

                string fileName = file.FileName;
                string mimeType = MimeUtility.GetMimeMapping(fileName);
                string filePath = file.FullPath;

                // Android content URIs are not file-system paths, so a cached copy gives
                // UploadFileForPath a real file path.
                if (_fileSystemUtilService.IsAndroidUri(filePath) && stream != null)
                {
                    filePath = await ExpensesAttachmentCacheUtils.StoreFileInCacheAsync(fileBytes, file.FileName);
                }

                // The stream is closed once the bytes are read, before the path is probed, so the
                // picker's stream is not kept open during the upload.
                stream.Close();

                // Opening and then immediately closing a reader is a probe for read access. An
                // access denial gets its own message naming the app and the file, instead of the
                // general error.
                try
                {
                    using (var fileUploadStream = new StreamReader(filePath)) { }
                }
                catch (UnauthorizedAccessException)
                {
                    LogTrace.TaggedTrace(nameof(ExpensesSubmitViewModel), "ExecuteUploadFileClickedCommand: Access to the path is denied.");
                    // The unauthorized-access text takes the app name and the picked file's name
                    // as its placeholders, and the toast uses a medium duration.
                    await ShowToastWhenVisibleAsync(string.Format(_unauthorizedAccessErrorText, TextService.Get("main.app.name", TextType.Default), file.FileName), ToastState.Error, ToastDuration.Medium);
                    return;
                }

                // The file must exist at the final path (the original path or the cached copy)
                // before an upload is started.
                if (File.Exists(filePath))
                {
                    await UploadFileForPath(fileName, mimeType, filePath);
                }
                else
                {
                    await ShowToastWhenVisibleAsync(_generalErrorText, ToastState.Error);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Only the exception's type name is logged, not its message, before the general
                // error toast.
                LogTrace.TaggedTrace(nameof(ExpensesSubmitViewModel), "ExecuteUploadFileClickedCommand: Exception " + ex.GetType()?.ToString());
                await ShowToastWhenVisibleAsync(_generalErrorText, ToastState.Error);
            }
        }
        /// <summary>
        /// Passing a failed attachment makes the manager retry that entry instead of adding a new
        /// one. The no-documents label and the submit button are refreshed afterwards whatever the
        /// result.
        /// </summary>
        private async Task UploadFileForPath(
            string fileName,
            string mimeType,
            string filePath,
            ExpensesAttachment existingFailedExpensesAttachment = null)
        {
            // Only an Error result produces a toast here. Any other result, including one from a
            // cancelled upload, is shown only through the attachment's state in the list.
            UploadExpensesAttachmentResult result = await _attachmentsManager?.UploadFileForPath(
                fileName,
                mimeType,
                filePath,
                existingFailedExpensesAttachment);

            if (result == UploadExpensesAttachmentResult.Error)
            {
                await ShowToastWhenVisibleAsync(_generalErrorText, ToastState.Error);
            }

            // These refreshes are done directly because the collection subscription may be
            // inactive while another screen is on top.
            NoDocumentsTextHidden = Attachments.Count != 0;
            SubmitButtonDisabled = ShouldSubmitButtonBeDisabled();
        }

        /// <summary>
        /// The attachment is passed to the preview as JSON with IsDeletable set. A deletion made
        /// there returns through temporary storage and is applied in
        /// CheckIfAttachmentIsDeletedInPreview.
        /// </summary>
        private async Task ExecutePreviewExpensesAttachmentCommand(ExpensesAttachment expensesAttachment)
        {
            if (expensesAttachment == null)
            {
                return;
            }

            await NavigationService.Navigate<ExpensesPreviewViewModel, ExpensesPreviewNavigationParameter>(
                    new ExpensesPreviewNavigationParameter
                    {
                        ExpensesAttachmentAsJson = _mvxJsonConverter.SerializeObject(expensesAttachment),
                        IsDeletable = true
                    });
        }
        /// <summary>
        /// Deletion is asynchronous: the list entry is removed only in OnDeleteAttachmentSuccess,
        /// and the DocumentId identifies the document on the service.
        /// </summary>
        private async Task ExecuteDeleteExpensesAttachmentCommand(ExpensesAttachment expensesAttachment)
        {
            if (expensesAttachment == null)
            {
                return;
            }

            AnalyticsService.Send(_analyticsDeleteAttachment);

            // The attachment also needs a local file path before deletion, even though the service
            // call uses only DocumentId.
            if (string.IsNullOrEmpty(expensesAttachment?.FilePath))
            {
                await ShowToastWhenVisibleAsync(_generalErrorText, ToastState.Error);
                return;
            }

            await _expensesService.DeleteAttachmentAsync(
                    ExpensesMetadata.DeclarationId,
                    expensesAttachment.DocumentId,
                    OnDeleteAttachmentSuccess,
                    OnDeleteAttachmentFailure);

            // This recomputation runs once the service call has returned. The list itself changes
            // in the success callback, which then triggers OnAttachmentsChanged.
            SubmitButtonDisabled = ShouldSubmitButtonBeDisabled();
        }
        /// <summary>
        /// The matching entry is found before the result type is checked. Only a Success result
        /// removes it, on the main thread.
        /// </summary>
        private async Task OnDeleteAttachmentSuccess(DeleteAttachmentResultType deleteAttachmentResultType, string documentId)
        {
            try
            {
                ExpensesAttachment expensesAttachmentToDelete = null;
                // The attachment is matched by DocumentId rather than by reference, because the
                // callback receives only the id.
                foreach (ExpensesAttachment item in Attachments)
                {
                    if (item?.DocumentId == documentId)
                    {
                        expensesAttachmentToDelete = item;
                        break;
                    }
                }

                // The entry is removed only on an explicit Success result; any other result leaves
                // it in the list.
                if (deleteAttachmentResultType == DeleteAttachmentResultType.Success)
                {
                    if (expensesAttachmentToDelete != null)
                    {
                        // The removal is marshalled to the main thread because Attachments is
                        // bound to the view. It then triggers OnAttachmentsChanged while the
                        // screen is subscribed.
                        await InvokeOnMainThreadAsync(() =>
                        {
                            Attachments.Remove(expensesAttachmentToDelete);
                        });
                    }
                }
            }
            catch
            {
                await ShowToastWhenVisibleAsync(_generalErrorText, ToastState.Error);
            }
        }
        /// <summary>
        /// The failed attachment stays in the list unchanged. The documentId argument is not used
        /// here.
        /// </summary>
        private Task OnDeleteAttachmentFailure(ServiceStatus serviceStatus, string documentId)
        {
            _serviceErrorHandlingService.HandleErrorServiceResponse(serviceStatus);
            return Task.CompletedTask;
        }
        /// <summary>
        /// Items without a cancellation token source, for example entries that are not uploading,
        /// produce a general error instead of a cancel.
        /// </summary>
        private async Task ExecuteCancelUploadExpensesAttachmentCommand(ExpensesAttachment expensesAttachment)
        {
            if (expensesAttachment == null 
                || expensesAttachment.UploadCancellationTokenSource == null)
            {
                await ShowToastWhenVisibleAsync(_generalErrorText, ToastState.Error);
                return;
            }

            // Cancelling only signals the token. The manager is expected to update the
            // attachment's state, and the resulting collection change refreshes the button.
            expensesAttachment.UploadCancellationTokenSource.Cancel();
            SubmitButtonDisabled = ShouldSubmitButtonBeDisabled();
        }
        /// <summary>
        /// Flow: null check, a check that there is a path or a file object, MIME lookup, an on-disk
        /// check, then a re-upload of the same entry.
        /// </summary>
        private async Task ExecuteRetryUploadExpensesAttachmentCommand(ExpensesAttachment expensesAttachment)
        {
            if (expensesAttachment == null)
            {
                return;
            }

            // An attachment with neither a path nor a file object has nothing to upload again.
            if (string.IsNullOrEmpty(expensesAttachment.FilePath)
                && expensesAttachment.File == null)
            {
                await ShowToastWhenVisibleAsync(_generalErrorText, ToastState.Error);
                return;
            }

            try
            {
                string mimeType = MimeUtility.GetMimeMapping(expensesAttachment.FileName);
                // The retry needs the original file still on disk; a cached copy that has been
                // cleared cannot be re-uploaded.
                if (File.Exists(expensesAttachment?.FilePath))
                {
                    // Passing the attachment itself makes the manager update that entry instead of
                    // adding a second one, so the attachment count does not grow on retry.
                    await UploadFileForPath(expensesAttachment.FileName, mimeType, expensesAttachment.FilePath, expensesAttachment);
                }
                else
                {
                    await ShowToastWhenVisibleAsync(_generalErrorText, ToastState.Error);
                    return;
                }
            }
            catch
            {
                await ShowToastWhenVisibleAsync(_generalErrorText, ToastState.Error);
            }
        }

        /// <summary>
        /// The dialog has three outcomes: confirm starts the submit, cancel and close only send
        /// analytics. The checkbox lets the dialog service remember the choice under its key.
        /// </summary>
        private async Task ExecuteSubmitClickedCommand()
        {
            AnalyticsService.Send(_analyticsSubmit);

            var dialogSettings = new DialogSettings
            {
                TitleText = _submitConfirmDialogTitle,
                BodyText = _submitConfirmDialogText,
                PositiveButtonText = _submitConfirmYesButtonText,
                NegativeButtonText = _submitConfirmNoButtonText,
                HasCheckBox = true,
                CheckBoxText = _submitDontAskAgainText,
                DontAskAgainKey = _submitConfirmationDialogDontAskAgainKey
            };

            await _dialogService.ShowDoubleButtonDialog(
                dialogSettings,
                _submitConfirmCommand,
                SubmitConfirmCancelClicked,
                SubmitConfirmClosed);
        }
        /// <summary>
        /// The analytics event is sent before validation, so a confirm with missing data is still
        /// counted as a confirm.
        /// </summary>
        private async Task ExecuteSubmitConfirmCommand(bool isChecked)
        {
            AnalyticsOverrideDictionary overrides = new AnalyticsOverrideDictionary();
            if (isChecked)
            {
                overrides.Add("override.label", _analyticsDontShowAgain);
            }
            AnalyticsService.Send(_analyticsSubmitConfirm, overrides);

            // Submit can be confirmed only with metadata and a selected assignment; otherwise the
            // generic service error is shown.
            if ((ExpensesMetadata == null) || (SelectedAssignment == null))
            {
                await _errorHandlingService.HandleErrorServiceResponse(ServiceStatus.Error);
                return;
            }

            var submitData = new ExpensesSubmitData
            {
                DeclarationId = ExpensesMetadata.DeclarationId,
                AssignmentCode = SelectedAssignment.Code,
                Amount = (double)TravelExpensesAmount
            };

            // The result arrives through OnSubmitSuccessAsync, which closes the screen, or
            // OnSubmitFailureAsync, which keeps it open.
            await _expensesService.SubmitTravelDeclarationAsync(submitData,
                OnSubmitSuccessAsync,
                OnSubmitFailureAsync);
        }

        /// <summary>
        /// The checkbox value is not recorded on cancel. Only the cancel event is sent.
        /// </summary>
        private Task SubmitConfirmCancelClicked(bool isChecked)
        {
            AnalyticsService.Send(_analyticsSubmitCancel);

            return Task.CompletedTask;
        }
        /// <summary>
        /// A dialog dismissed without either button only sends the close event.
        /// </summary>
        private Task SubmitConfirmClosed()
        {
            AnalyticsService.Send(_analyticsSubmitClose);

            return Task.CompletedTask;
        }
        #endregion

        #region Checks, setters, getters
        /// <summary>
        /// Submit is enabled only when metadata and a selected assignment exist, the assignment
        /// list is not empty, required attachments are present, every attachment has finished
        /// uploading and the amount is above zero. For example, an amount of 12.50 with one
        /// attachment still uploading keeps the button disabled.
        /// </summary>
        private bool ShouldSubmitButtonBeDisabled()
        {
            // Any missing core input disables submit first. An empty assignment list counts as
            // missing even when a restored selection exists.
            if (ExpensesMetadata == null || Assignments.Count == 0 || SelectedAssignment == null)
            {
                return true;
            }

            // For example, with AttachmentsRequired true and no attachments the button stays
            // disabled. With it false, an empty list passes this check.
            if (ExpensesMetadata.AttachmentsRequired && Attachments.Count < 1)
            {
                return true;
            }

            // A single attachment that is uploading, failed or cancelled blocks submit, even when
            // attachments are optional.
            foreach (ExpensesAttachment item in Attachments)
            {
                if(item.State != MileFen.Core.Enums.UploadItemState.Uploaded)
                {
                    return true;
                }
            }

            // Zero and negative amounts both keep the button disabled.
            if (TravelExpensesAmount > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Callers do not await the returned task, so the removal can happen after the lifecycle
        /// method has returned.
        /// </summary>
        private Task CheckIfAttachmentIsDeletedInPreview()
        {
            if (Attachments == null)
            {
                return Task.CompletedTask;
            }

            // The stored parameter is loaded on a background task, and the matching entry is then
            // removed on the main thread, because Attachments is bound to the view.
            return Task.Run(async () =>
            {
                // A missing stored parameter means nothing was deleted in the preview, and the
                // method ends without touching the list.
                ExpensesSubmitNavigationParameter navigationParameter = await _temporaryDataService.LoadSelection<ExpensesSubmitNavigationParameter>(StorageKeyDocumentIdOfDeletedAttachment);

                if (navigationParameter == null)
                {
                    return;
                }

                InvokeOnMainThread(() =>
                {
                    var documentId = navigationParameter.DocumentIdOfDeletedAttachment;

                    if (!string.IsNullOrEmpty(documentId))
                    {
                        foreach (var expenseAttachment in Attachments)
                        {
                            if (expenseAttachment.DocumentId == documentId)
                            {
                                // The loop breaks right after Remove, so the collection is never
                                // enumerated after being modified.
                                Attachments.Remove(expenseAttachment);
                                break;
                            }
                        }
                    }
                });
            });
        }
        /// <summary>
        /// The resulting path is written to PhotoPath, where the take-photo command checks it for
        /// empty before uploading.
        /// </summary>
        private async Task SetPhotoPathAsync(FileResult file)
        {
            if (_deviceInfoService.RuntimePlatform == RuntimePlatform.Android)
            {
                PhotoPath = file.FullPath;
            }
            else
            {
                PhotoPath = await MediaPickerUtils.LoadPhotoAsync(file);
            }
        }
        #endregion
    }
}
