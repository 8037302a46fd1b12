/*
 * Declares the managed view of two COM components so C# code can create and call them.
 * IghcaDialersFacadeCore carries the dialer's calls and properties. jalvozoDialersFacadeCore adds
 * the event and, through CoClass, lets new create jalvozoDialersFacadeCoreClass, whose extern
 * members the runtime forwards to the COM object. Events travel the other way: the component calls
 * _IghcaDialersFacadeCoreEvents, and _IghcaDialersFacadeCoreEvents_Event ties subscribing to the
 * event provider, which advises a sink on the component's connection point. CompReg, CompRegClass
 * and IComponentRegistrar repeat the interface, coclass and creatable-class pattern for a
 * registrar with no events.
 */
namespace BrasaDex
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// A ComImport interface with no InterfaceType attribute is treated as dual, so these members
    /// take vtable slots after IDispatch's in declaration order, with a property's get ahead of its
    /// set. Moving or inserting a member makes vtable calls land on the wrong native method.
    /// </summary>
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("3936A251-B9B8-4BE4-A445-812887887945")]
    public interface IghcaDialersFacadeCore
    {
        // Methods:
        [DispId(2)]
        void CALogin();
        /// <summary>
        /// The DispIds skip numbers (2, 3, 5, 6, 9 and up). IDispatch callers reach a member by
        /// this value, so the values cannot be renumbered to close the gaps.
        /// </summary>
        [DispId(3)]
        void CAInitialize();
        [DispId(5)]
        void Logout();
        [DispId(6)]
        void CAUninit();
        [DispId(9)]
        void listDev();
        /// <summary>
        /// The device id comes back through the out parameter, and getDevName and getDevDesc take
        /// such an id as their first argument.
        /// </summary>
        [DispId(10)]
        void nextDev(out int devid);
        /// <summary>
        /// The marshaler converts the returned BSTR to a string and frees the native copy.
        /// </summary>
        [DispId(11)]
        void getDevName(
                        [In()]
            int devid, 
                        [MarshalAs(UnmanagedType.BStr)]
            out string devName);
        /// <summary>
        /// Unlike the getters, this takes no devid.
        /// </summary>
        [DispId(12)]
        void setDevName(
                        [In(), MarshalAs(UnmanagedType.BStr)]
            string devName);
        [DispId(13)]
        void getDevDesc(
                        [In()]
            int devid, 
                        [MarshalAs(UnmanagedType.BStr)]
            out string devDesc);
        /// <summary>
        /// The get and set of this int property share DispId 14, and IDispatch tells them apart as
        /// property get and property put.
        /// </summary>
        [DispId(14)]
        int dialtype { get; set; }
        /// <summary>
        /// String properties are marshaled as BSTR both ways: [return:] covers what get hands back,
        /// and [param:] covers the value given to set.
        /// </summary>
        [DispId(15)]
        string hostname
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In(), MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Same BSTR pattern as hostname.
        /// </summary>
        [DispId(16)]
        string UserName
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In(), MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(17)]
        string userPassword
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In(), MarshalAs(UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Only a getter is declared, so the property takes one vtable slot and C# cannot assign
        /// it.
        /// </summary>
        [DispId(18)]
        int connStat { get; }
    }

    /// <summary>
    /// Shares the GUID of IghcaDialersFacadeCore, so both name the same IID. CoClass lets code
    /// write new jalvozoDialersFacadeCore(), which the compiler turns into creating
    /// jalvozoDialersFacadeCoreClass and casting it to this interface. The inherited event
    /// interface puts FireDailFacadEvt on the same variable.
    /// </summary>
    [ComImport()]
    [Guid("3936A251-B9B8-4BE4-A445-812887887945")]
    [CoClass(typeof(jalvozoDialersFacadeCoreClass))]
    public interface jalvozoDialersFacadeCore : IghcaDialersFacadeCore, _IghcaDialersFacadeCoreEvents_Event
    {
    }

    /// <summary>
    /// Creatable coclass. Instantiating it with new creates the COM object, and its events come
    /// through _IghcaDialersFacadeCoreEvents_Event.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("6AB9A9DA-FBF6-4761-869F-6645378AB8B3")]
    [ComSourceInterfaces("BrasaDex._IghcaDialersFacadeCoreEvents\0\0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport()]
    public class jalvozoDialersFacadeCoreClass : IghcaDialersFacadeCore, jalvozoDialersFacadeCore, _IghcaDialersFacadeCoreEvents_Event
    {
        /// <summary>
        /// InternalCall externs are routed by the runtime to the COM object. Each DispId must equal
        /// the one on the matching interface method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void CALogin();
        /// <summary>
        /// Each extern here mirrors one interface member, with its DispId and marshaling, so a
        /// change to the interface must be repeated here.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void CAInitialize();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void Logout();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void CAUninit();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern void listDev();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void nextDev(out int devid);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void getDevName(
                        [In()] 
                        int devid, 
                        [MarshalAs(UnmanagedType.BStr)]
                        out string devName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern void setDevName(
                        [In(), MarshalAs(UnmanagedType.BStr)] 
                        string devName);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern void getDevDesc(
                        [In()] 
                        int devid, 
                        [MarshalAs(UnmanagedType.BStr)]
                        out string devDesc);
        /// <summary>
        /// On an extern property the InternalCall attribute sits on each accessor, not on the
        /// property.
        /// </summary>
        [DispId(14)]
        public virtual extern int dialtype
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        [DispId(15)]
        public virtual extern string hostname
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In(), MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(16)]
        public virtual extern string UserName
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In(), MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(17)]
        public virtual extern string userPassword
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In(), MarshalAs(UnmanagedType.BStr)]
            set;
        }
        [DispId(18)]
        public virtual extern int connStat
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// No add or remove body is written here. Subscribing is routed to
        /// _IghcaDialersFacadeCoreEvents_EventProvider, which the ComEventInterface attribute on
        /// _IghcaDialersFacadeCoreEvents_Event names.
        /// </summary>
        public virtual extern event _IghcaDialersFacadeCoreEvents_FireDailFacadEvtEventHandler FireDailFacadEvt;
    }

    /// <summary>
    /// A dispatch-only outgoing interface, so each event arrives as an IDispatch call with DispId 1
    /// that carries an int code and a BSTR message. Its GUID is the IID that the event provider
    /// passes to FindConnectionPoint.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("F72FFFED-999B-4DCA-89B8-E82056A10038")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    public interface _IghcaDialersFacadeCoreEvents
    {
        // Client should implement this interface to receive events.
        //
        // Methods:
        [DispId(1)]
        void FireDailFacadEvt(
                        [In()] 
                        int code, 
                        [In(), MarshalAs(UnmanagedType.BStr)] 
                        string msg);
    }

    /// <summary>
    /// ComEventInterface pairs the source interface with the provider class that implements the add
    /// and remove of these events.
    /// </summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(_IghcaDialersFacadeCoreEvents), typeof(_IghcaDialersFacadeCoreEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IghcaDialersFacadeCoreEvents_Event
    {
        /// <summary>
        /// The handler delegate must keep the parameters of FireDailFacadEvt on the source
        /// interface, because the sink helper passes them straight through.
        /// </summary>
        event _IghcaDialersFacadeCoreEvents_FireDailFacadEvtEventHandler FireDailFacadEvt;
    }

    /// <summary>
    /// Declares no methods, so a sink for it has nothing to receive. Only its GUID takes part, as
    /// the IID that the task event provider looks up.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("AAB53D35-EF92-4B79-B359-247BED028A61")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [ComImport()]
    public interface _IJalvozoTaskEvents
    {
    }

    /// <summary>
    /// Pairs the task source interface with its provider but declares no events to subscribe to.
    /// </summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(_IJalvozoTaskEvents), typeof(_IJalvozoTaskEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _IJalvozoTaskEvents_Event
    {
    }

    /// <summary>
    /// Same pattern as jalvozoDialersFacadeCore: it shares the GUID of IComponentRegistrar, and
    /// CoClass makes new CompReg() create CompRegClass.
    /// </summary>
    [ComImport()]
    [Guid("A817E7A2-43FA-11D0-9E44-00AA00B6770A")]
    [CoClass(typeof(CompRegClass))]
    public interface CompReg : IComponentRegistrar
    {
    }
    
    /// <summary>
    /// Creatable coclass whose methods forward to IComponentRegistrar with the same DispIds.
    /// </summary>
    [Guid("235CA5C8-876B-49D1-BA94-DB285F4BDA59")]
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class CompRegClass : CompReg, IComponentRegistrar
    {
        /// <summary>
        /// Attach takes a path as a BSTR. The DispId and marshaling repeat those of
        /// IComponentRegistrar.Attach.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void Attach(
                        [In(), MarshalAs(UnmanagedType.BStr)]
            string bstrPath);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void RegisterAll();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void UnregisterAll();
        
        /// <summary>
        /// Both results come back through out parameters typed System.Array, so callers cast the
        /// elements themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void GetComponents(
                        out System.Array pbstrCLSIDs, 
                        out System.Array pbstrDescriptions);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void RegisterComponent(
                        [In(), MarshalAs(UnmanagedType.BStr)]
            string bstrCLSID);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void UnregisterComponent(
                        [In(), MarshalAs(UnmanagedType.BStr)]
            string bstrCLSID);
    }
    
    /// <summary>
    /// Dual interface, callable through the vtable or through IDispatch by these DispIds.
    /// </summary>
    [Guid("A817E7A2-43FA-11D0-9E44-00AA00B6770A")]
    [ComImport()]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IComponentRegistrar
    {
        
        /// <summary>
        /// Declaration order is vtable order after the IDispatch slots, so these members must stay
        /// in this order.
        /// </summary>
        [DispId(1)]
        void Attach(
                        [In(), MarshalAs(UnmanagedType.BStr)]
            string bstrPath);
        
        [DispId(2)]
        void RegisterAll();
        
        [DispId(3)]
        void UnregisterAll();
        
        [DispId(4)]
        void GetComponents(out System.Array pbstrCLSIDs, out System.Array pbstrDescriptions);
        
        [DispId(5)]
        void RegisterComponent(
                        [In(), MarshalAs(UnmanagedType.BStr)]
            string bstrCLSID);

        [DispId(6)]
        void UnregisterComponent(
                        [In(), MarshalAs(UnmanagedType.BStr)]
            string bstrCLSID);
    }
}
