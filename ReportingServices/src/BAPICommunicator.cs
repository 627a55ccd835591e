/*
 * Keeps one shared client for a remote BAPI service over net.tcp, with one proxy for the
 * IBAPIServiceRM contract and one for IBAPIServiceBDE, both built on the same binding and on the
 * address from ConfigReader. Creating the single instance reads the configuration, builds both
 * proxies and starts a 60-second timer. Each tick, and each Closed or Faulted event on a proxy,
 * rebuilds whichever proxy is missing or not Opened. The public worktime methods parse their date
 * strings and forward the query to the BDE proxy.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using RENRILIO.Service.BAPI;
using System.Timers;

namespace ReportingServices
{
    public class BAPICommunicator
    {  
        /// <summary>
        /// Proxies stay null until their first successful creation; they are cast to IClientChannel
        /// to read their state and to attach events.
        /// </summary>
        private IBAPIServiceRM rmService = null;
        private IBAPIServiceBDE bdeService = null;
        private static BAPICommunicator inst = null;
        private Timer connectionTimer;
        /// <summary>
        /// Shared by both factories, so settings changed on it, such as the security mode set in
        /// InitializeRMChannel, apply to both channels.
        /// </summary>
        private NetTcpBinding myBinding;
        private ChannelFactory<IBAPIServiceRM> rmFactory = null;
        private ChannelFactory<IBAPIServiceBDE> bdeFactory = null;

        public static BAPICommunicator instance()
        {
            if (inst == null)
            {
                inst = new BAPICommunicator();
            }
            return inst;

        }

        private BAPICommunicator()
        {
            myBinding = new NetTcpBinding();
            myBinding.Name = "BAPIBinding";
            myBinding.MaxConnections = 100;
            // TimeSpan(days, hours, minutes, seconds), giving a 30-minute send timeout.
            myBinding.SendTimeout = new TimeSpan(0, 0, 30, 0);
            myBinding.MaxBufferPoolSize = 100000000;
            myBinding.MaxBufferSize = 1000000000;
            myBinding.MaxReceivedMessageSize = 100000000;
            

            // Must run before InitializeChannels, which reads BAPIPath; otherwise the address
            // would still be its empty initial value.
            ConfigReader.instance().ReadConfig();
            InitializeChannels();

            connectionTimer = new Timer();
            // 60000 ms, so the reconnection check runs once a minute.
            connectionTimer.Interval = 60000;
            connectionTimer.AutoReset = true;
            connectionTimer.Elapsed += new ElapsedEventHandler(connectionTimer_Elapsed);
            connectionTimer.Start();
        }

        void connectionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped during the rebuild so that, with AutoReset on, a slow reconnect cannot
            // overlap with the next tick.
            connectionTimer.Stop();
            InitializeChannels();
            connectionTimer.Start();
        }

        private void InitializeChannels()
        {
            InitializeRMChannel();
            InitializeBDEChannel();
        }

        private void InitializeRMChannel(){
            // A proxy is replaced only when absent or not Opened; a proxy that was created but not
            // yet used is still in the Created state and is replaced as well.
            if (rmService == null || ((IClientChannel)rmService).State != CommunicationState.Opened)
            {
                try
                {
                    myBinding.Security.Mode = SecurityMode.None;

                    ServiceHost myHost = new ServiceHost(typeof(RENRILIO.Service.BAPI.BAPIService));

                    EndpointAddress myAddress = new EndpointAddress(ConfigReader.instance().BAPIPath);
                    myHost.AddServiceEndpoint(typeof(IBAPIServiceBDE), myBinding, myAddress.Uri);

                    // The old proxy and factory are aborted before the fields are overwritten, so
                    // their connections are not left open.
                    ReleaseChannel(rmService, rmFactory);
                    rmFactory = new ChannelFactory<IBAPIServiceRM>(myBinding, myAddress);
                    rmService = rmFactory.CreateChannel();

                    IClientChannel rmChannel = rmService as IClientChannel;
                    // Closing or faulting of this channel triggers another rebuild of both
                    // channels through bapiConnectionClosed.
                    rmChannel.Closed += new EventHandler(bapiConnectionClosed);
                    rmChannel.Faulted += new EventHandler(bapiConnectionClosed);

                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed; the next timer tick or close event tries
                    // again.
                    ServiceLog.Logging.Error("Fehler beim Verbinden mit BAPIService und Channel Client_BAPI_RM ", ex);                   
                }
                
            }
        }

        private void InitializeBDEChannel()
        {
            if (bdeService == null || ((IClientChannel)bdeService).State != CommunicationState.Opened)
            {
                try
                {
                    ServiceHost myHost = new ServiceHost(typeof(RENRILIO.Service.BAPI.BAPIService));
                    EndpointAddress myAddress = new EndpointAddress(ConfigReader.instance().BAPIPath);
                    myHost.AddServiceEndpoint(typeof(IBAPIServiceBDE), myBinding, myAddress.Uri);
                    
                    ReleaseChannel(bdeService, bdeFactory);
                    bdeFactory = new ChannelFactory<IBAPIServiceBDE>(myBinding, myAddress);
                    bdeService = bdeFactory.CreateChannel();

                    IClientChannel bdeChannel = bdeService as IClientChannel;

                    bdeChannel.Closed += new EventHandler(bapiConnectionClosed);
                    bdeChannel.Faulted += new EventHandler(bapiConnectionClosed);
                }
                catch (Exception ex)
                {
                    ServiceLog.Logging.Error("Fehler beim Verbinden mit BAPIService und Channel Client_BAPI_BDE ", ex);
                }
            }
        }

        /// <summary>
        /// Rebuilds both, but each Initialize method skips a proxy whose channel is still Opened.
        /// </summary>
        private void bapiConnectionClosed(object sender, EventArgs e)
        {
            InitializeChannels();
        }

        /// <summary>
        /// Takes the proxy as object so either contract can be passed; a null or non-channel proxy
        /// and a null factory are skipped. Handlers are detached before Abort because aborting
        /// raises Closed, which would otherwise call InitializeChannels again from inside the
        /// rebuild.
        /// </summary>
        private void ReleaseChannel(object proxy, ICommunicationObject factory)
        {
            IClientChannel old = proxy as IClientChannel;
            if (old != null)
            {
                old.Closed -= new EventHandler(bapiConnectionClosed);
                old.Faulted -= new EventHandler(bapiConnectionClosed);
                old.Abort();
            }
            if (factory != null)
            {
                factory.Abort();
            }
        }

        /// <summary>
        /// Replaces both proxies unconditionally, without updating rmFactory or bdeFactory and
        /// without attaching the Closed and Faulted handlers.
        /// </summary>
        public void reinitConnection()
        {
            EndpointAddress myAddress = new EndpointAddress(ConfigReader.instance().BAPIPath);
            
            ChannelFactory<IBAPIServiceBDE> myFactoryBDE = new ChannelFactory<IBAPIServiceBDE>(myBinding, myAddress);
            bdeService = myFactoryBDE.CreateChannel();

            ChannelFactory<IBAPIServiceRM> myFactoryRM = new ChannelFactory<IBAPIServiceRM>(myBinding, myAddress);
            rmService = myFactoryRM.CreateChannel();
        }

        /// <summary>
        /// DateTime.Parse uses the current culture; a string it cannot read throws FormatException
        /// before the service is called.
        /// </summary>
        public double getPossibleWorkTimeForAllShifts(string dateBegin, string dateEnd, int workingHourModelID, int vtterm)
        {
            DateTime DTdateBegin = DateTime.Parse(dateBegin);
            DateTime DTdateEnd = DateTime.Parse(dateEnd);
            return bdeService.getPossibleWorkTimeForAllShifts(DTdateBegin, DTdateEnd, workingHourModelID, vtterm);
        }

        public double getPossibleWorkTimeForSpecifiedShiftNumber(string dateBegin, string dateEnd, int shiftNumber, int workingHourModelID, int vtterm)
        {
            DateTime DTdateBegin = DateTime.Parse(dateBegin);
            DateTime DTdateEnd = DateTime.Parse(dateEnd);
            return bdeService.getPossibleWorkTimeForSpecifiedShiftNumber(DTdateBegin, DTdateEnd, shiftNumber, workingHourModelID, vtterm);
        }

        public double getPossibleWorktimeForMultipleShiftNumbers(string dateBegin, string dateEnd, int workingHourModelID, List<int> shiftNumbers, int vtterm)
        {
            DateTime DTdateBegin = DateTime.Parse(dateBegin);
            DateTime DTdateEnd = DateTime.Parse(dateEnd);
            return bdeService.getPossibleWorktimeForMultipleShiftNumbers(DTdateBegin, DTdateEnd, workingHourModelID, shiftNumbers, vtterm);
        }
    }
}
