/*
 * Backs a modal scan-result window. The constructor stores the added and deleted file blocks for
 * display, along with the window that owns the dialog. The Apply and Cancel commands report the
 * user's choice through that window's DialogResult and then close it.
 */
using RalraVex.GUI.SharedViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.Generic;
using System.Windows;

namespace RalraVex.GUI.ScanResult
{
    public partial class ScanResultViewModel : ObservableObject
    {        
        private readonly Window _parentWindow;
        public List<BlockViewModel> AddedFiles { get; set; }
        public List<BlockViewModel> DeletedFiles { get; set; }
        public ScanResultViewModel(List<BlockViewModel> addedFiles, List<BlockViewModel> deletedFiles , Window parentWindow)
        {            
            _parentWindow = parentWindow;
            AddedFiles = addedFiles;
            DeletedFiles = deletedFiles;
        }

        /// <summary>
        /// The toolkit's source generator exposes this method as ApplyCommand for binding, and
        /// Cancel likewise as CancelCommand.
        /// </summary>
        [RelayCommand]
        private void Apply()
        {
            _parentWindow.DialogResult = true;
            _parentWindow.Close();
        }
                
        [RelayCommand]
        private void Cancel()
        {
            _parentWindow.DialogResult = false;
            _parentWindow.Close();
        }
    }
}
