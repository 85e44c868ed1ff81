#pragma warning disable 1591

namespace RensaRio
{
    /// <summary>
    /// Represents a sink for the IJDHONQuoteNotify events of a source.
    /// </summary>
    internal sealed partial class IJDHONQuoteNotify_EventProvider : 
        global::RensaRio.IJDHONQuoteNotify_Event, 
        System.IDisposable
    {
        /// <summary>
        /// A reference to the source's connection point container object.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        /// <summary>
        /// A collection of IJDHONQuoteNotify_SinkHelper objects representing clients sinking
        /// the IJDHONQuoteNotify events of a source.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        /// <summary>
        /// The IConnectionPoint object encapsulated by the current event
        /// provider.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Advises the connection point container of our interest in the
        /// IJDHONQuoteNotify events.
        /// </summary>
        private void Init()
        {
            // Runs only under the lock, and only while m_ConnectionPoint is null: on the first
            // add, or after the last remove released it. In both cases no helpers are held, so
            // replacing m_aEventSinkHelpers with a new empty list drops nothing.
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tmpConnectionPoint;

            // Find the appropriate connection point (using a cached interface ID).
            System.Guid tmpjdhonquotenotify = new System.Guid(new byte[] {140, 247, 218, 71, 127, 241, 11, 68, 160, 98, 23, 71, 14, 252, 227, 140});
            // FindConnectionPoint throws if the source has no connection point for this interface
            // ID. m_ConnectionPoint then stays null, and the next add calls Init again.
            m_ConnectionPointContainer.FindConnectionPoint( ref tmpjdhonquotenotify,  out tmpConnectionPoint);

            m_ConnectionPoint = tmpConnectionPoint;

            // Initialize our collection of event sinks.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Adds a delegate to the notify of the source.
        /// </summary>
        public void add_OnSymbolSunrise(global::RensaRio.IJDHONQuoteNotify_OnSymbolSunriseEventHandler handler)
        {
            // Add a code block that executes one at a time.
            System.Threading.Monitor.Enter(this);
    		
            // The lock is taken on this instance, so all twelve add and remove methods run one at
            // a time against each other and against any outside code that locks the provider.
            try
            {
                // Check whether the connection point has been initialized.
                if (m_ConnectionPoint == null)
                    Init();

                global::RensaRio.IJDHONQuoteNotify_SinkHelper tmpSinkHelper = new global::RensaRio.IJDHONQuoteNotify_SinkHelper();

                // Advise the connection point of our interest.
                int cookie = 0;
                // Every add creates its own helper and makes its own Advise call, so the source
                // holds one connection per handler, not one per event. Advise runs before the
                // helper is stored: if it throws, the list is unchanged.
                m_ConnectionPoint.Advise(tmpSinkHelper,  out cookie);

                // Store our cookie and event hander in a collection.
                tmpSinkHelper.m_dwCookie = cookie;
                // The helper holds just this one delegate, which is what lets remove tell the
                // events apart in the shared list.
                tmpSinkHelper.m_OnSymbolSunriseDelegate = handler;
                // The stored cookie is what remove passes to Unadvise; a helper missing from this
                // list cannot be unadvised here.
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally
            {
                // Ensure the monitor is unlocked.
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes a delegate from the source.
        /// </summary>
        public void remove_OnSymbolSunrise(global::RensaRio.IJDHONQuoteNotify_OnSymbolSunriseEventHandler handler)
        {
            // Add a code block that executes one at a time.
            System.Threading.Monitor.Enter(this);
            
            // A remove before any add, after the last remove, or for a handler that was never
            // added finds nothing and throws nothing.
            try
            {
                // Check whether the sink helper array has been initialized.
                if (m_aEventSinkHelpers != null)
                {
                    // Walk the collection of stored sink helpers, looking
                    // for the one that contains the specified event handler.
                    int count = m_aEventSinkHelpers.Count;
                    // count is read once before the loop. This holds only because the loop breaks
                    // right after the first removal, so indices never shift under it.
                    for (int i = 0; i < count; ++i)
                    {
                        global::RensaRio.IJDHONQuoteNotify_SinkHelper tmpSinkHelper = 
                            (global::RensaRio.IJDHONQuoteNotify_SinkHelper)(m_aEventSinkHelpers[i]);

                        // Each helper carries only the delegate of the event it was added for, and
                        // its other delegate fields stay null, so helpers of other events are
                        // skipped here. Delegate Equals compares target and method, so a new
                        // delegate built for the same method and object also matches.
                        if (tmpSinkHelper.m_OnSymbolSunriseDelegate != null && tmpSinkHelper.m_OnSymbolSunriseDelegate.Equals(handler))
                        {
                            // The helper leaves the list before Unadvise runs. If Unadvise throws,
                            // the helper is already gone from the list, and the release below is
                            // skipped, so the connection point stays held.
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);

                            // If this was the last sink helper, release the COM
                            // connection point and reinitialize our state.
                            if (count == 1)
                            {
                                // The list is shared by all six events, and count is its size
                                // before the removal, so 1 means no helper of any event is left.
                                // Releasing the connection point and nulling both fields makes the
                                // next add of any event run Init again and look up a fresh
                                // connection point.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            // Only the first matching helper is removed. A handler added twice was
                            // advised twice and needs two removes to end both connections.
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Ensure the monitor is unlocked.
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a delegate to the notify of the source.
        /// </summary>
        public void add_OnSymbolTick(global::RensaRio.IJDHONQuoteNotify_OnSymbolTickEventHandler handler)
        {
            // Add a code block that executes one at a time.
            System.Threading.Monitor.Enter(this);
    		
            // Same steps as OnSymbolSunrise: Init only while no connection point is held, with one
            // helper and one Advise per handler.
            try
            {
                // Check whether the connection point has been initialized.
                if (m_ConnectionPoint == null)
                    Init();

                global::RensaRio.IJDHONQuoteNotify_SinkHelper tmpSinkHelper = new global::RensaRio.IJDHONQuoteNotify_SinkHelper();

                // Advise the connection point of our interest.
                int cookie = 0;
                // If Advise throws, no helper is stored and the list is unchanged.
                m_ConnectionPoint.Advise(tmpSinkHelper,  out cookie);

                // Store our cookie and event hander in a collection.
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_OnSymbolTickDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally
            {
                // Ensure the monitor is unlocked.
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes a delegate from the source.
        /// </summary>
        public void remove_OnSymbolTick(global::RensaRio.IJDHONQuoteNotify_OnSymbolTickEventHandler handler)
        {
            // Add a code block that executes one at a time.
            System.Threading.Monitor.Enter(this);
            
            try
            {
                // Check whether the sink helper array has been initialized.
                if (m_aEventSinkHelpers != null)
                {
                    // Walk the collection of stored sink helpers, looking
                    // for the one that contains the specified event handler.
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        global::RensaRio.IJDHONQuoteNotify_SinkHelper tmpSinkHelper = 
                            (global::RensaRio.IJDHONQuoteNotify_SinkHelper)(m_aEventSinkHelpers[i]);

                        // Only helpers holding an OnSymbolTick delegate can match; helpers of
                        // other events keep this field null.
                        if (tmpSinkHelper.m_OnSymbolTickDelegate != null && tmpSinkHelper.m_OnSymbolTickDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);

                            // If this was the last sink helper, release the COM
                            // connection point and reinitialize our state.
                            if (count == 1)
                            {
                                // count is the size of the shared list before removal, so this
                                // runs only when no helper of any event remains.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
            finally
            {
                // Ensure the monitor is unlocked.
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a delegate to the notify of the source.
        /// </summary>
        public void add_OnSymbolRefresh(global::RensaRio.IJDHONQuoteNotify_OnSymbolRefreshEventHandler handler)
        {
            // Add a code block that executes one at a time.
            System.Threading.Monitor.Enter(this);
    		
            // Same steps as OnSymbolSunrise: Init only while no connection point is held, with one
            // helper and one Advise per handler.
            try
            {
                // Check whether the connection point has been initialized.
                if (m_ConnectionPoint == null)
                    Init();

                global::RensaRio.IJDHONQuoteNotify_SinkHelper tmpSinkHelper = new global::RensaRio.IJDHONQuoteNotify_SinkHelper();

                // Advise the connection point of our interest.
                int cookie = 0;
                m_ConnectionPoint.Advise(tmpSinkHelper,  out cookie);

                // Store our cookie and event hander in a collection.
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_OnSymbolRefreshDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally
            {
                // Ensure the monitor is unlocked.
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes a delegate from the source.
        /// </summary>
        public void remove_OnSymbolRefresh(global::RensaRio.IJDHONQuoteNotify_OnSymbolRefreshEventHandler handler)
        {
            // Add a code block that executes one at a time.
            System.Threading.Monitor.Enter(this);
            
            try
            {
                // Check whether the sink helper array has been initialized.
                if (m_aEventSinkHelpers != null)
                {
                    // Walk the collection of stored sink helpers, looking
                    // for the one that contains the specified event handler.
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        global::RensaRio.IJDHONQuoteNotify_SinkHelper tmpSinkHelper = 
                            (global::RensaRio.IJDHONQuoteNotify_SinkHelper)(m_aEventSinkHelpers[i]);

                        // Only helpers holding an OnSymbolRefresh delegate can match; helpers of
                        // other events keep this field null.
                        if (tmpSinkHelper.m_OnSymbolRefreshDelegate != null && tmpSinkHelper.m_OnSymbolRefreshDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);

                            // If this was the last sink helper, release the COM
                            // connection point and reinitialize our state.
                            if (count == 1)
                            {
                                // count is the size of the shared list before removal, so this
                                // runs only when no helper of any event remains.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
            finally
            {
                // Ensure the monitor is unlocked.
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a delegate to the notify of the source.
        /// </summary>
        public void add_OnSystemStatus(global::RensaRio.IJDHONQuoteNotify_OnSystemStatusEventHandler handler)
        {
            // Add a code block that executes one at a time.
            System.Threading.Monitor.Enter(this);
    		
            // Same steps as OnSymbolSunrise: Init only while no connection point is held, with one
            // helper and one Advise per handler.
            try
            {
                // Check whether the connection point has been initialized.
                if (m_ConnectionPoint == null)
                    Init();

                global::RensaRio.IJDHONQuoteNotify_SinkHelper tmpSinkHelper = new global::RensaRio.IJDHONQuoteNotify_SinkHelper();

                // Advise the connection point of our interest.
                int cookie = 0;
                m_ConnectionPoint.Advise(tmpSinkHelper,  out cookie);

                // Store our cookie and event hander in a collection.
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_OnSystemStatusDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally
            {
                // Ensure the monitor is unlocked.
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes a delegate from the source.
        /// </summary>
        public void remove_OnSystemStatus(global::RensaRio.IJDHONQuoteNotify_OnSystemStatusEventHandler handler)
        {
            // Add a code block that executes one at a time.
            System.Threading.Monitor.Enter(this);
            
            try
            {
                // Check whether the sink helper array has been initialized.
                if (m_aEventSinkHelpers != null)
                {
                    // Walk the collection of stored sink helpers, looking
                    // for the one that contains the specified event handler.
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        global::RensaRio.IJDHONQuoteNotify_SinkHelper tmpSinkHelper = 
                            (global::RensaRio.IJDHONQuoteNotify_SinkHelper)(m_aEventSinkHelpers[i]);

                        // Only helpers holding an OnSystemStatus delegate can match; helpers of
                        // other events keep this field null.
                        if (tmpSinkHelper.m_OnSystemStatusDelegate != null && tmpSinkHelper.m_OnSystemStatusDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);

                            // If this was the last sink helper, release the COM
                            // connection point and reinitialize our state.
                            if (count == 1)
                            {
                                // count is the size of the shared list before removal, so this
                                // runs only when no helper of any event remains.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
            finally
            {
                // Ensure the monitor is unlocked.
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a delegate to the notify of the source.
        /// </summary>
        public void add_OnSymbolTickList(global::RensaRio.IJDHONQuoteNotify_OnSymbolTickListEventHandler handler)
        {
            // Add a code block that executes one at a time.
            System.Threading.Monitor.Enter(this);
    		
            // Same steps as OnSymbolSunrise: Init only while no connection point is held, with one
            // helper and one Advise per handler.
            try
            {
                // Check whether the connection point has been initialized.
                if (m_ConnectionPoint == null)
                    Init();

                global::RensaRio.IJDHONQuoteNotify_SinkHelper tmpSinkHelper = new global::RensaRio.IJDHONQuoteNotify_SinkHelper();

                // Advise the connection point of our interest.
                int cookie = 0;
                m_ConnectionPoint.Advise(tmpSinkHelper,  out cookie);

                // Store our cookie and event hander in a collection.
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_OnSymbolTickListDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally
            {
                // Ensure the monitor is unlocked.
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes a delegate from the source.
        /// </summary>
        public void remove_OnSymbolTickList(global::RensaRio.IJDHONQuoteNotify_OnSymbolTickListEventHandler handler)
        {
            // Add a code block that executes one at a time.
            System.Threading.Monitor.Enter(this);
            
            try
            {
                // Check whether the sink helper array has been initialized.
                if (m_aEventSinkHelpers != null)
                {
                    // Walk the collection of stored sink helpers, looking
                    // for the one that contains the specified event handler.
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        global::RensaRio.IJDHONQuoteNotify_SinkHelper tmpSinkHelper = 
                            (global::RensaRio.IJDHONQuoteNotify_SinkHelper)(m_aEventSinkHelpers[i]);

                        // Only helpers holding an OnSymbolTickList delegate can match; helpers of
                        // other events keep this field null.
                        if (tmpSinkHelper.m_OnSymbolTickListDelegate != null && tmpSinkHelper.m_OnSymbolTickListDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);

                            // If this was the last sink helper, release the COM
                            // connection point and reinitialize our state.
                            if (count == 1)
                            {
                                // count is the size of the shared list before removal, so this
                                // runs only when no helper of any event remains.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
            finally
            {
                // Ensure the monitor is unlocked.
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a delegate to the notify of the source.
        /// </summary>
        public void add_OnSymbolHistData(global::RensaRio.IJDHONQuoteNotify_OnSymbolHistDataEventHandler handler)
        {
            // Add a code block that executes one at a time.
            System.Threading.Monitor.Enter(this);
    		
            // Same steps as OnSymbolSunrise: Init only while no connection point is held, with one
            // helper and one Advise per handler.
            try
            {
                // Check whether the connection point has been initialized.
                if (m_ConnectionPoint == null)
                    Init();

                global::RensaRio.IJDHONQuoteNotify_SinkHelper tmpSinkHelper = new global::RensaRio.IJDHONQuoteNotify_SinkHelper();

                // Advise the connection point of our interest.
                int cookie = 0;
                m_ConnectionPoint.Advise(tmpSinkHelper,  out cookie);

                // Store our cookie and event hander in a collection.
                tmpSinkHelper.m_dwCookie = cookie;
                tmpSinkHelper.m_OnSymbolHistDataDelegate = handler;
                m_aEventSinkHelpers.Add(tmpSinkHelper);
            }
            finally
            {
                // Ensure the monitor is unlocked.
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes a delegate from the source.
        /// </summary>
        public void remove_OnSymbolHistData(global::RensaRio.IJDHONQuoteNotify_OnSymbolHistDataEventHandler handler)
        {
            // Add a code block that executes one at a time.
            System.Threading.Monitor.Enter(this);
            
            try
            {
                // Check whether the sink helper array has been initialized.
                if (m_aEventSinkHelpers != null)
                {
                    // Walk the collection of stored sink helpers, looking
                    // for the one that contains the specified event handler.
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; ++i)
                    {
                        global::RensaRio.IJDHONQuoteNotify_SinkHelper tmpSinkHelper = 
                            (global::RensaRio.IJDHONQuoteNotify_SinkHelper)(m_aEventSinkHelpers[i]);

                        // Only helpers holding an OnSymbolHistData delegate can match; helpers of
                        // other events keep this field null.
                        if (tmpSinkHelper.m_OnSymbolHistDataDelegate != null && tmpSinkHelper.m_OnSymbolHistDataDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);

                            // If this was the last sink helper, release the COM
                            // connection point and reinitialize our state.
                            if (count == 1)
                            {
                                // count is the size of the shared list before removal, so this
                                // runs only when no helper of any event remains.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }

                            break;
                        }
                    }
                }
            }
            finally
            {
                // Ensure the monitor is unlocked.
                System.Threading.Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the class for the specified source.
        /// </summary>
        public IJDHONQuoteNotify_EventProvider(object connectionPointContainer)
        {
            // Store the connection point container object for our use.
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(connectionPointContainer);
        }

        /// <summary>
        /// Runs the cleanup of the current event provider and suppresses
        /// its finalization.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            // Keeps the finalizer from running the same cleanup a second time.
            System.GC.SuppressFinalize(this);
        }
    }
}

#pragma warning restore 1591
