using System;
using System.Net;

namespace Norvolix.Support
{
    /// <summary>
    /// Progress of an upload run. Several spellings of one state are aliases with the same value.
    /// </summary>
    public class UploadProgressEventArgs : EventArgs
    {
        public enum UploadState
        {
            Initializing = 0,
            Started = 1,
            PreflightProgress = 2,
            UploadFile = 3,
            UploadingFile = UploadFile,
            UploadProgress = UploadFile,
            Complete = 4,
            Completed = Complete,
            COMPLETED = Complete,
            Aborted = 5,
            ABORTED = Aborted,
            UploadAborted = Aborted
        }

        public enum UploadFileState
        {
            Uploading,
            Success,
            Failed
        }

        public UploadProgressEventArgs(UploadState state, UploadFileState fileState, IFSObject currentFile)
        {
            State = state;
            FileState = fileState;
            CurrentFile = currentFile;
        }

        public UploadState State { get; private set; }
        public UploadFileState FileState { get; private set; }
        public IFSObject CurrentFile { get; private set; }
        /// <summary>
        /// The document server's answer for a finished file.
        /// </summary>
        public HttpStatusCode HttpStatus { get; internal set; }
        public string ResponseText { get; internal set; }
    }
}
