/*
 * Describes one session: its page range, start and end times, device, software and user
 * identifiers and raw data, plus sync state. SyncStatus and Percentage go through SetField, which
 * raises PropertyChanged only when the value actually changes; SyncInfo, ShowSyncInfo and
 * SyncErrorCode never notify. CanSync and IsInSyncFinalState are computed from SyncStatus on each
 * read, so they change with it but raise no event of their own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Text;
using DorribexUsb;
using log4net;

namespace Dorribex.Services.Core.Model
{
    public class Session : INotifyPropertyChanged
    {
        private ESessionSyncStatus _syncStatus;
        private double? _percentage;
        private int _syncErrorCode;

        public ESessionSyncStatus SyncStatus { get { return _syncStatus; } set { SetField(ref _syncStatus, value, () => SyncStatus); } }
        public string SyncInfo { get; set; }
        public bool ShowSyncInfo { get; set; }

        /// <summary>
        /// Plain setter: a new error code raises no PropertyChanged, unlike SyncStatus and
        /// Percentage.
        /// </summary>
        public int SyncErrorCode { get { return _syncErrorCode; } set { _syncErrorCode = value; } }
        public double? Percentage { get { return _percentage; } set { SetField(ref _percentage, value, () => Percentage); } }
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a listener that unsubscribes between the null
            // check and the call cannot cause a call on null.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> selectorExpression)
        {
            if (selectorExpression == null)
            {
                throw new ArgumentNullException("selectorExpression");
            }

            // Only a direct member access such as () => SyncStatus passes; the member name, here
            // "SyncStatus", becomes the raised property name.
            MemberExpression body = selectorExpression.Body as MemberExpression;

            if (body == null)
            {
                throw new ArgumentException("The body must be a member expression");
            }

            OnPropertyChanged(body.Member.Name);
        }

        protected bool SetField<T>(ref T field, T value, Expression<Func<T>> selectorExpression)
        {
            // The default comparer handles nullables, so setting Percentage from null to null, or
            // from 50.0 to 50.0, returns false and raises nothing.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;

            OnPropertyChanged(selectorExpression);

            return true;
        }


        public bool CanSync
        {
            get
            {
                // Allowed only in NotSynched, Failed or Cancelled, and only while alreadySynced is
                // false; for example, a Failed session with alreadySynced set cannot sync.
                return (SyncStatus == ESessionSyncStatus.NotSynched || SyncStatus == ESessionSyncStatus.Failed || SyncStatus == ESessionSyncStatus.Cancelled) && !alreadySynced;
            }
        }

        public bool IsInSyncFinalState
        {
            get
            {
                // Failed and Cancelled count as final yet also pass CanSync, so a finished session
                // can still be retried.
                return SyncStatus == ESessionSyncStatus.Completed || SyncStatus == ESessionSyncStatus.Failed || SyncStatus == ESessionSyncStatus.Cancelled ||
                    SyncStatus == ESessionSyncStatus.ServerOverlap || SyncStatus == ESessionSyncStatus.ServerDeleted || SyncStatus == ESessionSyncStatus.ServerError;
            }
        }

        public string applicationId { get; set; }
        public byte[] data { get; set; }
        public string deviceSerial { get; set; }
        public string deviceUid { get; set; }
        public long end { get; set; }
        public int endPage { get; set; }
        public string firmwareRev { get; set; }
        public int pageCount { get; set; }
        public int softwareProtocol { get; set; }
        public string softwareUid { get; set; }
        public long start { get; set; }
        public int startPage { get; set; }
        public long userId { get; set; }
        public Guid id { get; set; }
        public bool crcCorruption { get; set; }
        public bool alreadySynced { get; set; }
        public SessionInformation HxSession { get; set; }


        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Yields text such as "SD:<start UTC>, ED:<end UTC>, SP:3, EP:7, User:42"; sync state
            // and crcCorruption are not included.
            sb.AppendFormat("SD:{0}, ED:{1}, SP:{2}, EP:{3}, User:{4}", DorribexUsb.Utility.ConvertDorribexTimeToUtcDateTime((ulong)start), 
                DorribexUsb.Utility.ConvertDorribexTimeToUtcDateTime((ulong)end), startPage, endPage, userId);
                
            return sb.ToString();
        }
    }
}
