// Stand-in for the maker's server tools library, which can't be had here: a command that runs an
// action, written from the program's calls.
using System;
using System.Windows.Input;

namespace WelvaLioServerToolsBase.MVVM
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;

        public RelayCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
