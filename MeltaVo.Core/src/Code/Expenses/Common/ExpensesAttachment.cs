/*
 * Models one expense attachment for both the backend and the upload screen. Identity and file
 * fields sit beside upload progress, state and error text, and setting any of those three raises
 * PropertyChanged so bound views refresh. Progress is clamped to 0..1 before the event is raised.
 * Icon names are derived from FileType.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json;
using MileFen.Core.Enums;

namespace MeltaVo.Core.Code.Expenses.Common
{
    public class ExpensesAttachment : INotifyPropertyChanged
    {
        /// <summary>
        /// JsonSerializer for Newtonsoft.Json.
        /// JsonIgnoreAttribute = Ignore when sending request to Backend
        /// </summary>
        
        [JsonIgnore]
        private float _currentProgress;
        public string DocumentId { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }

        public string TemporaryUploadingId { get; set; }

        public string DeclarationId { get; set; }

        public string FilePath { get; set; }

        public byte[] File { get; set; }

        public CancellationTokenSource UploadCancellationTokenSource { get; set; }

        private UploadItemState _state;

        private string _feedbackErrorText;

        [JsonIgnore]
        public string ImageResourceFileType
        {
            get
            {
                return GetImageResourceForFileType(FileType);
            }
        }

        [JsonIgnore]
        public string ImageResourceNavigation
        {
            // The same chevron icon name is returned for every attachment, whatever its type or
            // state.
            get => "arrows_chevron_right";
        }

        /// <summary>
        /// The setter clamps into 0..1, so 1.5 stores 1 and -0.2 stores 0. It raises the event on
        /// every set, even when the stored value does not change.
        /// </summary>
        public float CurrentProgress
        {
            get
            {
                return _currentProgress;
            }
            set
            {
                if (value < 0f)
                {
                    _currentProgress = 0f;
                }
                else if (value > 1f)
                {
                    _currentProgress = 1f;
                }
                else
                {
                    _currentProgress = value;
                }
                NotifyPropertyChanged();
            }
        }

        public UploadItemState State
        {
            get => _state;
            set
            {
                _state = value;
                NotifyPropertyChanged();
            }
        }

        public string FeedbackErrorText
        {
            get
            {
                return _feedbackErrorText;
            }
            set
            {
                _feedbackErrorText = value;
                NotifyPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter calls this with no
        /// argument and the event names that property.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Only the two image types map to the camera icon and only PDF maps to the PDF icon. Any
        /// other value, including null, falls to the default case and gets the generic document
        /// icon.
        /// </summary>
        private string GetImageResourceForFileType(string filetype)
        {
            switch (filetype)
            {
                case "image/jpeg":
                case "image/png":
                    return "basic_camera";
                case "application/pdf":
                    return "docs_document_pdf";
                default:
                    return "docs_document";
            }
        }
    }
}
