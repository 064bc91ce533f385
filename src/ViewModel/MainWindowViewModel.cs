/*
 * Drives the visualizer window: after connecting it loads the institution list, and its commands
 * build a mesh map in one shared graph. Refresh loads the selected institution's online devices as
 * vertices. It then repeatedly requests the packet path of a random pending device, adds hop
 * vertices and RSSI edges, and redraws after each path. Ping parses typed text into an address and
 * merges that one device's path into the same graph. vertexMap holds one vertex per network
 * address, so repeated paths reuse vertices and update existing edges. The Busy properties feed a
 * progress overlay and its cancel command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TinyMeshVisualizer.Graph_Classes;

using WelvaLioServerToolsBase.MVVM;
using WelvaLioServerToolsBase.Utils;
using WelvaLioServerCiLib.Data_Objects;
using GraphX;
using System.Windows;

namespace TinyMeshVisualizer.ViewModel
{
    class MainWindowViewModel : WelvaLioServerToolsBase.ViewModel_Base.ServerConnectionViewModelBase
    {
        /// <summary>
        /// Supplies the graph area and zoom control; every drawing step regenerates the area and
        /// then zooms to fill.
        /// </summary>
        private readonly MainWindow mainWindow;
        private readonly TinyMeshGraph graph;
        /// <summary>
        /// Address-to-vertex lookup kept alongside graph; RefreshTask clears both together, and
        /// every other step adds to both.
        /// </summary>
        private readonly Dictionary<uint, TinyMeshDeviceVertex> vertexMap = new Dictionary<uint, TinyMeshDeviceVertex>();

        public MainWindowViewModel(MainWindow mainWindow)
        {
            this.mainWindow = mainWindow;
            graph = new TinyMeshGraph();

            // The layout is configured once: Kamada–Kawai capped at 100 iterations, FSA overlap
            // removal with 50-unit gaps both ways, bundled edge routing and non-asynchronous
            // computation. Binding the core to the shared graph lets later GenerateGraph calls
            // draw whatever the graph holds.
            var logicCore = new TinyMeshGraphLogic();
            logicCore.Graph = graph;
            logicCore.DefaultLayoutAlgorithm = LayoutAlgorithmTypeEnum.KK;
            logicCore.DefaultLayoutAlgorithmParams = logicCore.AlgorithmFactory.CreateLayoutParameters(LayoutAlgorithmTypeEnum.KK);
            ((GraphX.GraphSharp.Algorithms.Layout.Simple.FDP.KKLayoutParameters)logicCore.DefaultLayoutAlgorithmParams).MaxIterations = 100;
            logicCore.DefaultOverlapRemovalAlgorithm = GraphX.OverlapRemovalAlgorithmTypeEnum.FSA;
            logicCore.DefaultOverlapRemovalAlgorithmParams = logicCore.AlgorithmFactory.CreateOverlapRemovalParameters(GraphX.OverlapRemovalAlgorithmTypeEnum.FSA);
            ((GraphX.GraphSharp.Algorithms.OverlapRemoval.OverlapRemovalParameters)logicCore.DefaultOverlapRemovalAlgorithmParams).HorizontalGap = 50;
            ((GraphX.GraphSharp.Algorithms.OverlapRemoval.OverlapRemovalParameters)logicCore.DefaultOverlapRemovalAlgorithmParams).VerticalGap = 50;
            logicCore.DefaultEdgeRoutingAlgorithm = GraphX.EdgeRoutingAlgorithmTypeEnum.Bundling;
            logicCore.AsyncAlgorithmCompute = false;
            mainWindow.getGraphArea().LogicCore = logicCore;
        }

        /// <summary>
        /// The institution load is started without being awaited; UpdateAvailableInstitutions
        /// reports its own errors.
        /// </summary>
        protected override void OnConnected()
        {
            UpdateAvailableInstitutions();
        }

        private RelayCommand _RefreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                if (_RefreshCommand == null)
                {
                    _RefreshCommand = new RelayCommand(p => Refresh());
                }
                return _RefreshCommand;
            }
        }

        /// <summary>
        /// Starts RefreshTask without awaiting it and hands the task to TaskHelper with a label.
        /// </summary>
        private void Refresh()
        {
            TaskHelper.HandleExceptions(RefreshTask(), "MainWindowViewModel.Refresh");
        }
        private async Task RefreshTask()
        {
            BusyTitle = "Analyzing TinyMesh Network";
            BusyText = "Retreiving online devices";
            // Reset so that a cancel left over from an earlier run does not end this one at once.
            BusyCancelled = false;
            IsBusy = true;

            Random rnd = new Random();

            try
            {
                // Clearing and then redrawing removes the previous map before the new devices
                // appear.
                graph.Clear();
                vertexMap.Clear();
                mainWindow.getGraphArea().GenerateGraph(true, true, true);

                // The loop below finishes once no entry here is false.
                Dictionary<uint, bool> handledDevices = new Dictionary<uint, bool>();
                foreach (var onlineDevice in await ServerConnection.GetOnlineDevices(SelectedInstitution))
                {
                    var vertex = new TinyMeshDeviceVertex(onlineDevice.NetworkAddress, onlineDevice.DeviceName.ToString());
                    vertexMap[onlineDevice.NetworkAddress] = vertex;
                    handledDevices[onlineDevice.NetworkAddress] = false; // bool associated with each device states whether the path has already been requested
                    graph.AddVertex(vertex);
                }

                mainWindow.getGraphArea().GenerateGraph(true, true, true);
                mainWindow.getZoomControl().ZoomToFill();

                // Runs until every device is handled or CancelBusy sets the flag; the flag is
                // checked only between iterations, so an outstanding request still completes.
                while (!BusyCancelled)
                {
                    try
                    {

                        var pendingDevices = handledDevices.Where(kvp => !kvp.Value).ToArray();
                        if (pendingDevices.Length == 0)
                        {
                            return; // ALL DONE! Found a path from each device to the gateway. Yay!
                        }
                        BusyText = String.Format("{0} of {1} devices left", pendingDevices.Length, vertexMap.Count);

                        // select a random device from the list
                        uint deviceToHandle = pendingDevices[rnd.Next(0, pendingDevices.Length)].Key;
                        // Each hop i is joined to the node before it (the requested device when i
                        // is 0), and its RSSI labels that link.
                        var hops = await ServerConnection.GetTinyMeshPacketPath(SelectedInstitution, deviceToHandle, false);
                        for (int i = 0; i < hops.Count; i++)
                        {
                            // A hop that is not among the online devices gets an unnamed vertex
                            // and is marked handled at once, so its own path is never requested.
                            if (!vertexMap.ContainsKey(hops[i].UID))
                            {
                                var vertex = new TinyMeshDeviceVertex(hops[i].UID);
                                vertexMap[hops[i].UID] = vertex;
                                handledDevices[hops[i].UID] = true;
                                graph.AddVertex(vertex);
                            }

                            var source = (i == 0) ? vertexMap[deviceToHandle] : vertexMap[hops[i - 1].UID];
                            var target = vertexMap[hops[i].UID];
                            TinyMeshLinkEdge edge = null;
                            // A link already drawn by an earlier path keeps its edge and only
                            // takes the newest RSSI, so paths that share links add no duplicate
                            // edges.
                            if (graph.TryGetEdge(source, target, out edge))
                            {
                                edge.RSSI = hops[i].RSSI;
                            }
                            else
                            {
                                edge = new TinyMeshLinkEdge(source, target, hops[i].RSSI);
                                graph.AddEdge(edge);
                            }

                            // Marks the edge's source as handled, because its onward path is now
                            // known. Example: requesting A with hops [B, C] draws A→B and B→C and
                            // marks A and B, so B is not requested later; C stays pending if it
                            // was an online device.
                            if (i == 0)
                                handledDevices[deviceToHandle] = true;
                            else
                                handledDevices[hops[i - 1].UID] = true;
                        }

                        // Redraws after every path so the map grows visibly while the loop runs.
                        mainWindow.getGraphArea().GenerateGraph(true, true, true);
                        mainWindow.getGraphArea().ShowAllEdgesLabels(true);
                        mainWindow.getZoomControl().ZoomToFill();
                    }
                    catch { }

                    // A failed request is tried again after the same pause as a drawn path.
                    await Task.Delay(800);
                }
            }
            finally
            {
                // Clears the overlay after completion, cancellation or an exception outside the
                // per-path try.
                IsBusy = false;
            }
        }

        private RelayCommand _RearrangeCommand;
        public ICommand RearrangeCommand
        {
            get
            {
                if (_RearrangeCommand == null)
                {
                    _RearrangeCommand = new RelayCommand(p => Rearrange());
                }
                return _RearrangeCommand;
            }
        }

        /// <summary>
        /// Recomputes the layout and labels of the current graph without contacting the server.
        /// </summary>
        private void Rearrange()
        {
            mainWindow.getGraphArea().GenerateGraph(true, true, true);
            mainWindow.getGraphArea().ShowAllEdgesLabels(true);
            mainWindow.getZoomControl().ZoomToFill();

        }

        private RelayCommand _CancelBusyCommand;
        public ICommand CancelBusyCommand
        {
            get
            {
                if (_CancelBusyCommand == null)
                {
                    _CancelBusyCommand = new RelayCommand(p => CancelBusy());
                }
                return _CancelBusyCommand;
            }
        }

        private void CancelBusy()
        {
            // Only raises the flag; the refresh loop sees it on its next check, and PingTask never
            // reads it.
            BusyCancelled = true;
        }

        #region BUSY

        private bool _IsBusy;
        /// <summary>
        /// Notifies only when the value actually changes; BusyTitle and BusyText follow the same
        /// pattern.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }

            set
            {
                if (_IsBusy != value)
                {
                    _IsBusy = value;
                    NotifyPropertyChanged("IsBusy");
                }
            }
        }

        private string _BusyTitle;
        public string BusyTitle
        {
            get
            {
                return _BusyTitle;
            }

            set
            {
                if (_BusyTitle != value)
                {
                    _BusyTitle = value;
                    NotifyPropertyChanged("BusyTitle");
                }
            }
        }

        private string _BusyText;
        public string BusyText
        {
            get
            {
                return _BusyText;
            }

            set
            {
                if (_BusyText != value)
                {
                    _BusyText = value;
                    NotifyPropertyChanged("BusyText");
                }

            }
        }

        /// <summary>
        /// Plain property without change notification; CancelBusy writes it, and each refresh or
        /// ping resets it at the start.
        /// </summary>
        public bool BusyCancelled { get; set; }

        #endregion

        #region Ping

        /// <summary>
        /// Free text from the user, turned into an address by parseAddress; PingTask treats null as
        /// empty.
        /// </summary>
        public string PingAddress { get; set; }

        private RelayCommand _PingCommand;
        public ICommand PingCommand
        {
            get
            {
                if (_PingCommand == null)
                {
                    _PingCommand = new RelayCommand(p => Ping());
                }
                return _PingCommand;
            }
        }

        private void Ping()
        {
            TaskHelper.HandleExceptions(PingTask(), "MainWindowViewModel.Ping");
        }

        /// <summary>
        /// Returns 0 for any input it cannot turn into an address. A nine-character input starting
        /// with 0 is read as model digits 0–2 and serial digits 5–8, skipping digits 3–4, so
        /// 091LL1234 gives model 91 and serial 1234. Any other input is first tried as a plain
        /// decimal address.
        /// </summary>
        private UInt32 parseAddress(string input)
        {
            UInt32 networkAddress = 0;
            if (input.StartsWith("0") && input.Length == "MMMLLnnnn".Length)
            {
                // probably a nwk address in one of the following forms '091LL1234', '0912301235', '090.LL.1234'
                UInt16 model;
                UInt32 serialId;
                if (UInt16.TryParse(input.Substring(0, 3), out model) && UInt32.TryParse(input.Substring(5, 4), out serialId))
                {
                    networkAddress = createNetworkAddressFromModel(model, serialId);
                }
            }
            else if (!UInt32.TryParse(input, out networkAddress))
            {
                // Splitting on dots or spaces reads names such as 091.01.0023 as model 91 and
                // serial 23; the middle part must be numeric but is not used.
                var splitted = input.Split(new char[2] { '.', ' ' });

                if (splitted.Length == 3)
                {
                    // probably a nwk  address in the following form '090.xx.1234'
                    UInt16 model;
                    UInt16 xx;
                    UInt32 serialId;
                    if (UInt16.TryParse(splitted[0], out model) && UInt16.TryParse(splitted[1], out xx) && UInt32.TryParse(splitted[2], out serialId))
                    {
                        networkAddress = createNetworkAddressFromModel(model, serialId);
                    }
                }
            }
            return networkAddress;
        }

        /// <summary>
        /// Reverses the vertex's type decoding by placing the model's prefix in bits 16–23 and
        /// adding serialId below it. Example: Receiver (90) with serial 23 gives 0x010017. An
        /// unrecognised model returns 0, which makes the input count as invalid.
        /// </summary>
        private UInt32 createNetworkAddressFromModel(UInt16 model, UInt32 serialId)
        {
            UInt32 networkAddress = 0;
            if (model == (int)TinyMeshDeviceVertex.DeviceType.Receiver)
                networkAddress = 0x010000 + serialId;
            else if (model == (int)TinyMeshDeviceVertex.DeviceType.Repeater)
                networkAddress = 0x020000 + serialId;
            else if (model == (int)TinyMeshDeviceVertex.DeviceType.MobilityMonitor)
                networkAddress = 0x030000 + serialId;
            else if (model == (int)TinyMeshDeviceVertex.DeviceType.ReceiverPoE)
                networkAddress = 0x040000 + serialId;
            return networkAddress;
        }

        private async Task PingTask()
        {
            // Zero doubles as the invalid marker from parseAddress, so address 0 itself can never
            // be pinged.
            uint networkAddress = this.parseAddress(PingAddress ?? String.Empty);

            if (networkAddress == 0)
            {
                MessageBox.Show("Please enter a valid network address or a device name (e.g. 091.01.0023)!", "Invalid Ping Address", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            BusyTitle = string.Format("Pinging {0}", PingAddress);
            BusyText = string.Format("Getting path from network address {0}", networkAddress);
            BusyCancelled = false;
            IsBusy = true;

            try
            {
                // Unlike RefreshTask this call passes true, and any failure, including a missing
                // response, ends in the message below instead of a retry.
                var hops = await ServerConnection.GetTinyMeshPacketPath(SelectedInstitution, networkAddress, true);

                // The pinged device gets a vertex labelled with the typed text only if the map
                // does not know it yet; an existing vertex keeps its name.
                if (!vertexMap.ContainsKey(networkAddress))
                {
                    var vertex = new TinyMeshDeviceVertex(networkAddress, string.Format("{0} (pinged)", PingAddress));
                    vertexMap[networkAddress] = vertex;
                    graph.AddVertex(vertex);
                }

                // Merges hops into vertices and edges as RefreshTask does, but marks nothing
                // handled, because handledDevices exists only inside a refresh run.
                for (int i = 0; i < hops.Count; i++)
                {
                    if (!vertexMap.ContainsKey(hops[i].UID))
                    {
                        var vertex = new TinyMeshDeviceVertex(hops[i].UID);
                        vertexMap[hops[i].UID] = vertex;
                        graph.AddVertex(vertex);
                    }

                    var source = (i == 0) ? vertexMap[networkAddress] : vertexMap[hops[i - 1].UID];
                    var target = vertexMap[hops[i].UID];
                    TinyMeshLinkEdge edge = null;
                    if (graph.TryGetEdge(source, target, out edge))
                    {
                        edge.RSSI = hops[i].RSSI;
                    }
                    else
                    {
                        edge = new TinyMeshLinkEdge(source, target, hops[i].RSSI);
                        graph.AddEdge(edge);
                    }
                }

                mainWindow.getGraphArea().GenerateGraph(true, true, true);
                mainWindow.getGraphArea().ShowAllEdgesLabels(true);
                mainWindow.getZoomControl().ZoomToFill();
            }
            catch (Exception)
            {
                MessageBox.Show(String.Format("Did not receive a path response from device {0}!", PingAddress), "Ping not successful", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            finally
            {
                IsBusy = false;
            }
        }

        #endregion

        /// <summary>
        /// On failure the error is shown and the list is replaced with an empty one, so the bound
        /// list is cleared rather than left as it was.
        /// </summary>
        private async Task UpdateAvailableInstitutions()
        {
            try
            {
                AvailableInstitutions = await ServerConnection.GetAvailableInstitutions();
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format("Could not get available institutions: {0}", ex.Message));
                AvailableInstitutions = new List<string>();
            }
        }

        /// <summary>
        /// Read on every server request, so a change during a refresh affects that run's later path
        /// requests.
        /// </summary>
        public int SelectedInstitution { get; set; }

        private List<string> _AvailableInstitutions = new List<string>();
        public List<string> AvailableInstitutions
        {
            get { return _AvailableInstitutions; }
            // Notifies on every assignment, even when the same list is assigned again.
            set
            {
                _AvailableInstitutions = value;
                NotifyPropertyChanged("AvailableInstitutions");
            }
        }
    }
}
