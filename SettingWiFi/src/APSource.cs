using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Tizen.Network.WiFi;
using WiFiState = SettingWiFi.WiFiUtils.WiFiState;

namespace SettingWiFi
{
    /// <summary>
    /// The main list's source: one group, the access points found, under its title and the scanning spinner.
    /// </summary>
    public class APSource : ObservableCollection<APSource.APGroup>
    {
        private readonly APGroup mGroup = new APGroup();

        public APSource()
        {
            Add(mGroup);
        }

        public void UpdateGroupTitle(string title)
        {
            mGroup.Title = title;
        }

        /// <summary>
        /// The spinner shows while a scan runs.
        /// </summary>
        public void SetScanningState(bool isScanning)
        {
            mGroup.IconOpacity = isScanning ? 1.0f : 0.0f;
        }

        public void UpdateScanList(List<AP> apList)
        {
            mGroup.Clear();
            foreach (var ap in apList ?? Enumerable.Empty<AP>())
            {
                mGroup.Add(ap);
            }
        }

        public void RemoveScanList()
        {
            mGroup.Clear();
        }

        /// <summary>
        /// The row of that access point, if it is listed, takes the state.
        /// </summary>
        public void UpdateApState(WiFiAP apHandle, WiFiState state)
        {
            var ap = mGroup.FirstOrDefault(item => item.ApHandle == apHandle);
            if (ap != null)
            {
                ap.State = state;
            }
        }

        public void SortScanListByAlphabet(List<AP> apList)
        {
            UpdateScanList(apList?.OrderBy(ap => ap.Essid).ToList());
        }

        /// <summary>
        /// Strongest first: the indicator's values run from excellent to unknown.
        /// </summary>
        public void SortScanListByStrength(List<AP> apList)
        {
            UpdateScanList(apList?.OrderBy(ap => ap.SignalStrength).ToList());
        }

        public class APGroup : ObservableCollection<AP>
        {
            private string mTitle = "";
            private float mIconOpacity;

            public string Title
            {
                get => mTitle;
                set
                {
                    mTitle = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(Title)));
                }
            }

            public float IconOpacity
            {
                get => mIconOpacity;
                set
                {
                    mIconOpacity = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(IconOpacity)));
                }
            }
        }
    }
}
