using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.UI;
using AppSelectorGadget.Models;
using AppSelectorGadget.Services;

namespace AppSelectorGadget.ViewModels
{
    /// <summary>
    /// The chooser's state: the request being answered, the apps that can take it (most used first)
    /// and the selected one, with the commands that launch it or cancel.
    /// </summary>
    public class AppSelectorViewModel : ViewModelBase
    {
        /// <summary>
        /// The extra in which the caller names its own apps, offered first and in its order.
        /// </summary>
        public const string AppListKey = "http://tizen.org/appcontrol/data/app_list";

        // The tag under which launches from the chooser are recorded; the same as AppService's.
        private const string RuaStatCaller = "app-selector";

        private readonly AppService _appService;
        private LayoutConfig _layoutConfig;
        private bool _isLoading;
        private AppInfo _selectedApp;
        private AppControlRequest _currentRequest;
        private bool _launched;

        public AppSelectorViewModel(AppService appService)
        {
            _appService = appService;
            SelectAppCommand = new RelayCommand(OnSelectApp);
            AlwaysButtonCommand = new RelayCommand(_ => LaunchSelectedAsync(true));
            JustOnceButtonCommand = new RelayCommand(_ => LaunchSelectedAsync(false));
            CancelCommand = new RelayCommand(_ => SelectedApp = null);
        }

        public ObservableCollection<AppInfo> Apps { get; } = new ObservableCollection<AppInfo>();

        public LayoutConfig LayoutConfig
        {
            get => _layoutConfig;
            private set => SetProperty(ref _layoutConfig, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            private set => SetProperty(ref _isLoading, value);
        }

        public AppInfo SelectedApp
        {
            get => _selectedApp;
            set => SetProperty(ref _selectedApp, value);
        }

        public AppControlRequest CurrentRequest
        {
            get => _currentRequest;
            private set
            {
                if (SetProperty(ref _currentRequest, value))
                {
                    OnPropertyChanged(nameof(HasExtraList));
                }
            }
        }

        /// <summary>
        /// With the caller's own list the buttons stay off, and selecting an app launches it.
        /// </summary>
        public bool HasExtraList => CurrentRequest?.HasExtraList ?? false;

        public ICommand SelectAppCommand { get; }
        public ICommand AlwaysButtonCommand { get; }
        public ICommand JustOnceButtonCommand { get; }

        /// <summary>
        /// Clears the selection only: the gadget finishes next, and its OnDestroy tells the caller.
        /// </summary>
        public ICommand CancelCommand { get; }

        public event Action AppLaunchedEvent;

        /// <summary>
        /// Takes a new request and lists the apps for it, ranked by how often they were chosen here,
        /// then in the order they were collected. The awaits come back on the UI thread.
        /// </summary>
        public async Task HandleAppControlAsync(AppControlReceivedEventArgs e)
        {
            var appControl = e.ReceivedAppControl;
            appControl.ExtraData.TryGet(AppListKey, out IEnumerable<string> extraAppIds);
            CurrentRequest = new AppControlRequest
            {
                Operation = appControl.Operation,
                MimeType = appControl.Mime,
                Uri = appControl.Uri,
                ExtraAppIds = extraAppIds?.ToList(),
                ExportedBundle = appControl.ExportAsBundle(),
            };
            SelectedApp = null;
            _launched = false;
            LayoutConfig = new LayoutConfig
            {
                ItemWidth = (int)140.Dp(),
                ItemHeight = (int)180.Dp(),
                ItemIconWidth = (int)80.Dp(),
                ItemIconHeight = (int)80.Dp(),
            };
            IsLoading = true;

            var apps = await _appService.CollectAppsAsync(CurrentRequest);
            var scores = await _appService.GetStatScoresAsync(RuaStatCaller, apps.Count);
            for (int i = 0; i < apps.Count; i++)
            {
                apps[i].Index = i;
                apps[i].Score = scores.TryGetValue(apps[i].AppId, out int score) ? score : 0;
            }

            Apps.Clear();
            foreach (var app in apps.OrderByDescending(a => a.Score).ThenBy(a => a.Index))
            {
                Apps.Add(app);
            }
            IsLoading = false;
        }

        private void OnSelectApp(object parameter)
        {
            if (HasExtraList)
            {
                SelectedApp = parameter as AppInfo;
                LaunchSelectedAsync(false);
            }
        }

        /// <summary>
        /// Launches the selected app, as the default for such requests first when asked; a launch
        /// happens once, since the gadget finishes after it.
        /// </summary>
        private async void LaunchSelectedAsync(bool setAsDefault)
        {
            var app = SelectedApp;
            if (app == null || CurrentRequest == null || _launched)
            {
                return;
            }

            if (setAsDefault)
            {
                await _appService.SetAsDefaultAsync(app, CurrentRequest);
            }

            if (!_launched && await _appService.LaunchAppAsync(app, CurrentRequest))
            {
                _launched = true;
                AppLaunchedEvent?.Invoke();
            }
        }
    }
}
