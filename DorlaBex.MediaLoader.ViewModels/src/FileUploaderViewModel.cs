/*
 * Exposes an upload service to the UI: two progress view models, a pause/resume command and a
 * button label that reflects the paused state. The constructor resolves the uploader and
 * dispatcher, throws if either check reports a problem, and wraps the uploader's two progress
 * sources with the dispatcher. Toggling calls the uploader and then raises UploadButtonText so the
 * label is re-read.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DorlaBex.MediaLoader.Contracts;
using System.Windows.Threading;
using DorlaBex.MediaLoader.ViewModels;
using DorlaBex.Callezo.Core;
using System;

namespace DorlaBex.MediaLoader.ViewModels
{
    public class FileUploaderViewModel : ViewModelBase
    {
        private readonly IFileUploader _fileUploader;

        public ProgressExtendedViewModel StorageUsedProgress { get; private set; }

        public ProgressExtendedViewModel UploadProgress { get; private set; }

        public string UploadButtonText
        {
            get
            {
                // The label names the action the command will take next: while paused it offers
                // resume.
                if(_fileUploader.Paused)
                {
                    return "resume upload";
                }

                return "pause upload";
            }
        }

        public RelayCommand PauseResumeUploadCommand { get; private set; }

        public FileUploaderViewModel()
        {
            if(IsInDesignMode)
            {
                return;
            }

            this._fileUploader = ViewModelContainer.Resolve<IFileUploader>();

            var dispatcher = ViewModelContainer.Resolve<Dispatcher>();
            // The ?? chain keeps the first non-null result, so when both checks fail only the
            // uploader's exception is thrown.
            var exception =
                ErrorGenerator.NullException(this._fileUploader, "fileUploader")
                ?? ErrorGenerator.NullException(dispatcher, "dispatcher");
            if(exception != null)
            {
                throw exception;
            }

            // Both progress view models share the one dispatcher resolved above.
            this.UploadProgress = new ProgressExtendedViewModel(dispatcher, this._fileUploader.Progress);
            this.StorageUsedProgress = new ProgressExtendedViewModel(dispatcher, this._fileUploader.StorageUsageProgress);
            this.PauseResumeUploadCommand = new RelayCommand(PauseResumeUploadOperation);
        }

        public void PauseResumeUploadOperation()
        {
            if(_fileUploader.Paused)
            {
                _fileUploader.ResumeUploading();
            }
            else
            {
                _fileUploader.PauseUploading();
            }

            // Raised after the call so the label is read back from the uploader's new Paused
            // state.
            RaisePropertyChanged("UploadButtonText");
        }
    }
}
