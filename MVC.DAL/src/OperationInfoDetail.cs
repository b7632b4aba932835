/*
 * Holds one DATA_LOG row for data binding: the log number, login name, time text and content. Each
 * property setter stores a new value and raises PropertyChanged only when that value differs from
 * the current one, so assigning an equal value is silent. GetOperationInfoDetail in SqliteAssist
 * fills these objects. ToString returns the login name, so a list control with no template shows
 * names.
 */
using System.ComponentModel;

namespace MVC.DAL
{
    public class OperationInfoDetail : INotifyPropertyChanged
    {
        private int _Log_No;
        private string _LoginName;
        private string _OperateTime;
        private string _OperateContent;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given sender and property name; with no subscribers it
        /// does nothing.
        /// </summary>
        private void onPropertyChanged(object sender, string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
            }
        }

        public int Log_No
        {
            get
            {
                return this._Log_No;
            }
            set
            {
                if (this._Log_No != value)
                {
                    this._Log_No = value;
                    this.onPropertyChanged(this, "Log_No");
                }
            }
        }
        public string LoginName
        {
            get
            {
                return this._LoginName;
            }
            set
            {
                // Strings compare by value here, so assigning "a" over an existing "a" raises no
                // event.
                if (this._LoginName != value)
                {
                    this._LoginName = value;
                    this.onPropertyChanged(this, "LoginName");
                }
            }
        }
        public string OperateTime
        {
            get
            {
                return this._OperateTime;
            }
            set
            {
                if (this._OperateTime != value)
                {
                    this._OperateTime = value;
                    this.onPropertyChanged(this, "OperateTime");
                }
            }
        }

        public string OperateContent
        {
            get
            {
                return this._OperateContent;
            }
            set
            {
                if (this._OperateContent != value)
                {
                    this._OperateContent = value;
                    this.onPropertyChanged(this, "OperateContent");
                }
            }
        }

        /// <summary>
        /// Returns null when LoginName was never set.
        /// </summary>
        public override string ToString()
        {
            return this.LoginName;
        }
    }
}
