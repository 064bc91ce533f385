// Stand-in for the maker's server tools library, which can't be had here: the view model base that
// connects to the server, written from the program's calls.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using WelvaLioServerCiLib;

namespace WelvaLioServerToolsBase.ViewModel_Base
{
    public abstract class ServerConnectionViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ServerConnection ServerConnection { get; private set; }

        /// <summary>
        /// Opens the client on the network file next to the program, then calls OnConnected; when
        /// the file can't be read, it shows why and does not call OnConnected.
        /// </summary>
        public void Connect()
        {
            try
            {
                ServerConnection = new ServerConnection(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ServerConnection.NetworkFileName));
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format("Could not connect to the server: {0}", ex.Message), "Not connected", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            OnConnected();
        }

        protected virtual void OnConnected()
        {
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
