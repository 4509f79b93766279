/*
 * Base for nodes in the repository tree. It holds display and state flags for data binding: Text,
 * IsSelected and IsInEditableMode raise PropertyChanged only when their value changes, while
 * IsChecked raises CheckedChanged on every assignment. Derived nodes define how check state
 * spreads through SetIsChecked and VerifyCheckState, using Parent to reach the owning folder.
 */
using System.ComponentModel;

namespace UI.Common.Controls
{
    public abstract class RepositoryTreeBaseItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Protected so derived nodes can set the text directly, which raises no PropertyChanged.
        /// </summary>
        protected string myText;
        private bool _isSelected;
        private bool _isInEditableMode;

        #region Public Properties

        public virtual string Text
        {
            get => this.myText;
            set
            {
                // A null value throws here, since Trim is called on it. Setting " Formula " stores
                // "Formula", and a later "Formula " then raises nothing because the trimmed values
                // match.
                var newValue = value.Trim();

                if (newValue != this.myText)
                {
                    this.myText = newValue;
                    this.FirePropertyChanged("Text");
                }
            }
        }

        public bool IsSelected
        {
            get => this._isSelected;
            set
            {
                if (value != this._isSelected)
                {
                    this._isSelected = value;
                    this.FirePropertyChanged("IsSelected");
                }
            }
        }


        public bool IsInEditableMode
        {
            get => this._isInEditableMode;
            set
            {
                if (value != this._isInEditableMode)
                {
                    this._isInEditableMode = value;
                    this.FirePropertyChanged("IsInEditableMode");
                }
            }
        }

        private bool? myIsChecked;
        /// <summary>
        /// Null is a third state next to true and false. There is no equality guard, so assigning
        /// the current value still raises CheckedChanged.
        /// </summary>
        public virtual bool? IsChecked
        {
            get => this.myIsChecked;
            set
            {
                this.myIsChecked = value;
                this.FireCheckedChanged(value);
            }
        }

        /// <summary>
        /// Plain auto-properties that raise no change notification.
        /// </summary>
        public bool IsReadOnly { get; set; }

        public RepositoryTreeFolderItem Parent { get; set; }

        #endregion //Public Properties

        #region Constructor

        protected RepositoryTreeBaseItem()
        {
        }

        #endregion //Constructor

        #region Events

        public event System.Action<RepositoryTreeBaseItem, bool?> CheckedChanged;
        protected void FireCheckedChanged(bool? newValue)
        {
            if (this.CheckedChanged != null)
            {
                this.CheckedChanged(this, newValue);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void FirePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion //Events

        #region Public Methods

        /// <summary>
        /// The flags choose whether the new state is pushed down to children, up to the parent, or
        /// both.
        /// </summary>
        public abstract void SetIsChecked(bool? value, bool updateChildren, bool updateParent);

        /// <summary>
        /// Verifies the check state of the item when a item was added/removed via the tree control
        /// </summary>
        public abstract void VerifyCheckState();

        #endregion //Public Methods
    }
}
