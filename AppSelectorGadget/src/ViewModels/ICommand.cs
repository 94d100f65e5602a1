using System;

namespace AppSelectorGadget.ViewModels
{
    /// <summary>
    /// Command interface for MVVM
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Declared locally, so it is a different type from System.Windows.Input.ICommand.
        /// </summary>
        event EventHandler CanExecuteChanged;
        bool CanExecute(object parameter);
        void Execute(object parameter);
    }
}
