// Stand-in for the maker's server tools library, which can't be had here: reports a failed task,
// written from the program's calls.
using System;
using System.Threading.Tasks;
using System.Windows;

namespace WelvaLioServerToolsBase.Utils
{
    public static class TaskHelper
    {
        /// <summary>
        /// Lets the task run; when it fails, shows the error in a message box titled with the name.
        /// </summary>
        public static async void HandleExceptions(Task task, string name)
        {
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, name, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
