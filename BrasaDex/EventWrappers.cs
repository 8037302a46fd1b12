namespace BrasaDex
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Runtime.CompilerServices;
    
    
    #region _IghcaDialersFacadeCoreEvents Event Wrapper Class
    
    
    /// <summary>
    /// Handler for the component's event. The message arrives as a BSTR and is converted to string.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IghcaDialersFacadeCoreEvents_FireDailFacadEvtEventHandler([In()]int code, [In(), MarshalAs(UnmanagedType.BStr)]string msg);
    
    // This class wraps each COM event sink in the System.Delegate object.
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IghcaDialersFacadeCoreEvents_SinkHelper : _IghcaDialersFacadeCoreEvents
    {
        public _IghcaDialersFacadeCoreEvents_FireDailFacadEvtEventHandler m_FireDailFacadEvtDelegate;
        /// <summary>
        /// Cookie returned by Advise. Unadvise needs it to detach this one sink. It stays 0 until
        /// Advise succeeds.
        /// </summary>
        public int m_dwCookie;
        
        public void FireDailFacadEvt(int code, string msg)
        {
            // Add stores the delegate only after Advise returns, so an event raised in between
            // finds it null and is dropped.
            if ((this.m_FireDailFacadEvtDelegate != null))
            {
                this.m_FireDailFacadEvtDelegate(code, msg);
            }
        }
        
        internal _IghcaDialersFacadeCoreEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_FireDailFacadEvtDelegate = null;
        }
    }
    
    // This class listens to connection point events and redirect to the corresponding
    // delegates.
    internal sealed class _IghcaDialersFacadeCoreEvents_EventProvider : _IghcaDialersFacadeCoreEvents_Event, System.IDisposable
    {
        
        private IConnectionPointContainer m_ConnectionPointContainer;
        
        private ArrayList m_aEventSinkHelpers;
        
        private IConnectionPoint m_ConnectionPoint;
        
        private GCHandle m_ConnectionPointHandle;
        
        /// <summary>
        /// Called lazily from add. FindConnectionPoint takes the IID of the outgoing interface this
        /// provider serves.
        /// </summary>
        private void Init()
        {
            Guid g = typeof(_IghcaDialersFacadeCoreEvents).GUID;
            this.m_ConnectionPointContainer.FindConnectionPoint(ref g, out this.m_ConnectionPoint);
            // Mono finalizes a wrapper that only this provider holds together with the provider: the
            // handle keeps it for the provider's finalizer, until remove or Release lets it go.
            this.m_ConnectionPointHandle = GCHandle.Alloc(this.m_ConnectionPoint);
            // The list is rebuilt on every Init because remove sets it to null along with the
            // connection point.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        // For each event defined in _IghcaDialersFacadeCoreEvents, the client can register a delegate.
        // When the COM event is fired, Invoke is called on each delegate.
        public event _IghcaDialersFacadeCoreEvents_FireDailFacadEvtEventHandler FireDailFacadEvt
        {
            // Synchronized locks on this instance, so add and remove cannot interleave their
            // changes to the list and the connection point.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // The connection point is null on the first add and again after the last sink is
                // removed, so it is looked up afresh here.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                _IghcaDialersFacadeCoreEvents_SinkHelper helper = new _IghcaDialersFacadeCoreEvents_SinkHelper();
                int cookie = 0;
                // Advise runs before the helper is stored, so if Advise throws, nothing is added
                // to the list.
                this.m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_FireDailFacadEvtDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // The list is null before any add and after the last sink is removed. Removing a
                // handler then does nothing.
                if ((this.m_aEventSinkHelpers != null))
                {
                    int numSinks = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if ((0 < numSinks))
                    {
                        do 
                        {
                            _IghcaDialersFacadeCoreEvents_SinkHelper sink = ((_IghcaDialersFacadeCoreEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                            // Delegate.Equals matches the same target and method. Only the first
                            // match is removed, so a handler added twice must be removed twice.
                            if (((sink.m_FireDailFacadEvtDelegate != null) 
                                        && sink.m_FireDailFacadEvtDelegate.Equals(value)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                                // numSinks is the count taken before RemoveAt, so 1 here means the
                                // list is now empty.
                                if ((numSinks == 1))
                                {
                                    // This is the only sink so release the connection point and
                                    // set m_ConnectionPoint to null so it is reaquired if we
                                    // add any sinks again, and to avoid having to do this
                                    // check of the number of sinks remaining.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPointHandle.Free();
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // Each remove detaches at most one sink.
                                break;
                            }
                            index = (index + 1);
                        }
                        while ((index < numSinks));
                    }
                }
            }
        }
        
        /// <summary>
        /// Throws InvalidCastException if the object is not a connection point container. No
        /// connection point is looked up until the first add.
        /// </summary>
        public _IghcaDialersFacadeCoreEvents_EventProvider(object objectWithConnectionPoints)
        {
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(objectWithConnectionPoints));
        }
        
        /// <summary>
        /// Called by Dispose and by the finalizer: unadvises every sink in the list and releases the
        /// connection point.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void Release()
        {
            if ((this.m_ConnectionPoint != null))
            {
                foreach (_IghcaDialersFacadeCoreEvents_SinkHelper sink in this.m_aEventSinkHelpers)
                {
                    this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPointHandle.Free();
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
            }
        }
        
        ~_IghcaDialersFacadeCoreEvents_EventProvider()
        {
            // At exit Mono has released every COM wrapper already, and the engine ends with the process.
            if (!System.Environment.HasShutdownStarted)
                this.Release();
        }
        
        public void Dispose()
        {
            this.Release();
            System.GC.SuppressFinalize(this);
        }
    }
    #endregion
    
    #region _IJalvozoTaskEvents Event Wrapper Class
    
    // This class wraps each COM event sink in the System.Delegate object.
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IJalvozoTaskEvents_SinkHelper : _IJalvozoTaskEvents
    {
        
        public int m_dwCookie;
        
        internal _IJalvozoTaskEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
        }
    }
    
    // This class listens to connection point events and redirect to the corresponding
    // delegates.
    internal sealed class _IJalvozoTaskEvents_EventProvider : _IJalvozoTaskEvents_Event, System.IDisposable
    {
        
        private IConnectionPointContainer m_ConnectionPointContainer;
        
        private ArrayList m_aEventSinkHelpers;
        
        private IConnectionPoint m_ConnectionPoint;
        
        private GCHandle m_ConnectionPointHandle;
        
        /// <summary>
        /// Same lookup as the other provider, for this provider's own outgoing interface.
        /// </summary>
        private void Init()
        {
            Guid g = typeof(_IJalvozoTaskEvents).GUID;
            this.m_ConnectionPointContainer.FindConnectionPoint(ref g, out this.m_ConnectionPoint);
            // Mono finalizes a wrapper that only this provider holds together with the provider: the
            // handle keeps it for the provider's finalizer, until remove or Release lets it go.
            this.m_ConnectionPointHandle = GCHandle.Alloc(this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        public _IJalvozoTaskEvents_EventProvider(object objectWithConnectionPoints)
        {
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(objectWithConnectionPoints));
        }
        
        /// <summary>
        /// Called by Dispose and by the finalizer: unadvises every sink in the list and releases the
        /// connection point.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void Release()
        {
            if ((this.m_ConnectionPoint != null))
            {
                foreach (_IJalvozoTaskEvents_SinkHelper sink in this.m_aEventSinkHelpers)
                {
                    this.m_ConnectionPoint.Unadvise(sink.m_dwCookie);
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPointHandle.Free();
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
            }
        }
        
        ~_IJalvozoTaskEvents_EventProvider()
        {
            // At exit Mono has released every COM wrapper already, and the engine ends with the process.
            if (!System.Environment.HasShutdownStarted)
                this.Release();
        }
        
        public void Dispose()
        {
            this.Release();
            System.GC.SuppressFinalize(this);
        }
    }
    #endregion
}
