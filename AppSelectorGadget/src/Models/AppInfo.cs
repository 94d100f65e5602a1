using AppSelectorGadget.ViewModels;

namespace AppSelectorGadget.Models
{
    /// <summary>
    /// Represents an application in the list
    /// </summary>
    public class AppInfo : ViewModelBase
    {
        /// <summary>
        /// Each backing field changes only through SetProperty in its setter.
        /// </summary>
        private string _appId;
        private string _name;
        private string _iconPath;
        private bool _isPreloaded;
        private int _score;
        private int _index;
        private bool _isSelected;

        /// <summary>
        /// Application ID (e.g., com.example.app)
        /// </summary>
        public string AppId
        {
            get => _appId;
            set => SetProperty(ref _appId, value);
        }

        /// <summary>
        /// Display name of the application
        /// </summary>
        public string Name
        {
            // GetAppInfoAsync falls back to AppId when the label is empty or the lookup fails.
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// Path to the application icon
        /// </summary>
        public string IconPath
        {
            // GetAppInfoAsync never leaves this empty: a null path or a missing file becomes the
            // default icon.
            get => _iconPath;
            set => SetProperty(ref _iconPath, value);
        }

        /// <summary>
        /// Whether this app is preloaded (system app)
        /// </summary>
        public bool IsPreloaded
        {
            // Set to false whenever the installed-app lookup fails.
            get => _isPreloaded;
            set => SetProperty(ref _isPreloaded, value);
        }

        /// <summary>
        /// Stat score for sorting (higher = more recently used)
        /// </summary>
        public int Score
        {
            // GetStatScoresAsync produces values that fall by 10 per rank from (appCount + 1) *
            // 10.
            get => _score;
            set => SetProperty(ref _score, value);
        }

        /// <summary>
        /// Original index in the list (for sorting stability)
        /// </summary>
        public int Index
        {
            get => _index;
            set => SetProperty(ref _index, value);
        }

        /// <summary>
        /// Whether this item is currently selected (focused)
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }
}
