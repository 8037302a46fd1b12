// Stand-in for the dialer engine, the COM server of jalvozoDialersFacadeCoreClass, which can't be
// had here. It does not dial: what it reports is computed from what it is given and from the
// machine's own network devices. libole32.so creates it through CreateInstance.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using BrasaDex;

namespace DialerEngine
{
    public class DialerFacade : IghcaDialersFacadeCore, IConnectionPointContainer, IConnectionPoint
    {
        const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);
        const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);
        /// <summary>The setting that names the message page reported after a dial.</summary>
        public const string MessagePageSetting = "DIALER_MESSAGE_PAGE";

        readonly Dictionary<int, _IghcaDialersFacadeCoreEvents> sinks = new Dictionary<int, _IghcaDialersFacadeCoreEvents>();
        readonly BlockingCollection<KeyValuePair<int, string>> events = new BlockingCollection<KeyValuePair<int, string>>();
        int nextCookie;
        string devName;
        Timer watch;
        bool devUp;
        NetworkInterface[] devices = new NetworkInterface[0];
        int devIndex;
        IntPtr connectionPoint;

        public int dialtype { get; set; }
        public string hostname { get; set; }
        public string UserName { get; set; }
        public string userPassword { get; set; }
        public int connStat { get; private set; }

        /// <summary>Called by libole32.so's CoCreateInstance with pointers to the CLSID, the IID and the result.</summary>
        public static int CreateInstance(IntPtr clsid, IntPtr iid, IntPtr ppv)
        {
            if (Marshal.PtrToStructure<Guid>(clsid) != typeof(jalvozoDialersFacadeCoreClass).GUID)
            {
                return REGDB_E_CLASSNOTREG;
            }
            Guid riid = Marshal.PtrToStructure<Guid>(iid);
            IntPtr unknown = Marshal.GetIUnknownForObject(new DialerFacade());
            IntPtr result;
            int hr = Marshal.QueryInterface(unknown, ref riid, out result);
            Marshal.Release(unknown);
            Marshal.WriteIntPtr(ppv, result);
            return hr;
        }

        DialerFacade()
        {
            Thread worker = new Thread(RaiseEvents);
            worker.IsBackground = true;
            worker.Start();
        }

        void Report(int code, string msg)
        {
            events.Add(new KeyValuePair<int, string>(code, msg));
        }

        void RaiseEvents()
        {
            foreach (KeyValuePair<int, string> evt in events.GetConsumingEnumerable())
            {
                _IghcaDialersFacadeCoreEvents[] advised;
                lock (sinks)
                {
                    advised = sinks.Values.ToArray();
                }
                foreach (_IghcaDialersFacadeCoreEvents sink in advised)
                {
                    try
                    {
                        sink.FireDailFacadEvt(evt.Key, evt.Value);
                    }
                    catch (Exception)
                    {
                        // a sink's failure reaches a COM server as an HRESULT: the engine goes on
                    }
                }
            }
        }

        static NetworkInterface FindDevice(string name)
        {
            return NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(d => d.Name == name);
        }

        public void setDevName(string devName)
        {
            this.devName = devName;
        }

        public void CAInitialize()
        {
            CAUninit();
            if (devName == null)
            {
                NetworkInterface first = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(d =>
                    d.OperationalStatus == OperationalStatus.Up && d.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                devName = first == null ? null : first.Name;
            }
            NetworkInterface device = FindDevice(devName);
            if (device == null)
            {
                Report(60001, devName == null ? "没有可用的网卡" : "网卡不存在: " + devName);
                return;
            }
            devUp = device.OperationalStatus == OperationalStatus.Up;
            watch = new Timer(WatchDevice, devName, 500, 500);
        }

        /// <summary>Watches the device that CAInitialize was given, until CAUninit.</summary>
        void WatchDevice(object watched)
        {
            string name = (string)watched;
            NetworkInterface device = FindDevice(name);
            bool up = device != null && device.OperationalStatus == OperationalStatus.Up;
            if (up != devUp)
            {
                devUp = up;
                Report(up ? 20002 : 20001, up ? "网卡已启用: " + name : "网卡已禁用: " + name);
            }
        }

        public void CAUninit()
        {
            if (watch != null)
            {
                watch.Dispose();
                watch = null;
            }
        }

        public void CALogin()
        {
            if (FindDevice(devName) == null)
            {
                Report(-1, "找不到网卡");
                return;
            }
            if (!string.IsNullOrEmpty(hostname))
            {
                try
                {
                    Dns.GetHostAddresses(hostname);
                }
                catch (Exception e)
                {
                    Report(-2, "无法解析主机地址 " + hostname + ": " + e.Message);
                    return;
                }
            }
            connStat = 10000;
            Report(10000, "登录成功");
            Report(50001, "拨号成功");
            string page = Environment.GetEnvironmentVariable(MessagePageSetting);
            if (!string.IsNullOrEmpty(page))
            {
                Report(93007, page);
            }
        }

        public void Logout()
        {
            connStat = 80001;
            Report(80001, "已断开");
        }

        public void listDev()
        {
            devices = NetworkInterface.GetAllNetworkInterfaces();
            devIndex = 0;
        }

        public void nextDev(out int devid)
        {
            devid = devIndex < devices.Length ? devIndex++ : -1;
        }

        public void getDevName(int devid, out string devName)
        {
            devName = devices[devid].Name;
        }

        public void getDevDesc(int devid, out string devDesc)
        {
            devDesc = devices[devid].Description;
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(_IghcaDialersFacadeCoreEvents).GUID)
            {
                throw new COMException("no such connection point", CONNECT_E_NOCONNECTION);
            }
            if (connectionPoint == IntPtr.Zero)
            {
                connectionPoint = NativeConnectionPoint.Create(this);
            }
            ppCP = (IConnectionPoint)Marshal.GetObjectForIUnknown(connectionPoint);
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (sinks)
            {
                pdwCookie = ++nextCookie;
                sinks.Add(pdwCookie, (_IghcaDialersFacadeCoreEvents)pUnkSink);
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (sinks)
            {
                sinks.Remove(dwCookie);
            }
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotImplementedException();
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            throw new NotImplementedException();
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            throw new NotImplementedException();
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// This object's IConnectionPoint as a plain native COM object whose vtable calls its Advise and Unadvise.
    /// Mono hands a managed object's own COM wrapper back to a managed caller as the object itself, which
    /// Marshal.ReleaseComObject refuses; the interop's event provider releases its connection point.
    /// </summary>
    static class NativeConnectionPoint
    {
        delegate int QueryInterfaceFn(IntPtr self, ref Guid iid, out IntPtr ppv);
        delegate int RefCountFn(IntPtr self);
        delegate int AdviseFn(IntPtr self, IntPtr sink, out int cookie);
        delegate int UnadviseFn(IntPtr self, int cookie);
        delegate int NotImplementedFn(IntPtr self, IntPtr arg);

        static readonly Delegate[] methods =
        {
            new QueryInterfaceFn(QueryInterface), new RefCountFn(self => 1), new RefCountFn(self => 1),
            new NotImplementedFn(NotImplemented), new NotImplementedFn(NotImplemented),
            new AdviseFn(Advise), new UnadviseFn(Unadvise), new NotImplementedFn(NotImplemented),
        };
        static readonly IntPtr vtable = Marshal.AllocHGlobal(IntPtr.Size * methods.Length);

        static NativeConnectionPoint()
        {
            for (int i = 0; i < methods.Length; i++)
            {
                Marshal.WriteIntPtr(vtable, i * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(methods[i]));
            }
        }

        /// <summary>Makes the native object: its vtable, then a handle of the engine that it serves.</summary>
        public static IntPtr Create(DialerFacade engine)
        {
            IntPtr self = Marshal.AllocHGlobal(IntPtr.Size * 2);
            Marshal.WriteIntPtr(self, vtable);
            Marshal.WriteIntPtr(self, IntPtr.Size, GCHandle.ToIntPtr(GCHandle.Alloc(engine)));
            return self;
        }

        static DialerFacade Engine(IntPtr self)
        {
            return (DialerFacade)GCHandle.FromIntPtr(Marshal.ReadIntPtr(self, IntPtr.Size)).Target;
        }

        static int QueryInterface(IntPtr self, ref Guid iid, out IntPtr ppv)
        {
            bool served = iid == typeof(IConnectionPoint).GUID || iid == new Guid("00000000-0000-0000-C000-000000000046");
            ppv = served ? self : IntPtr.Zero;
            return served ? 0 : unchecked((int)0x80004002);
        }

        static int Advise(IntPtr self, IntPtr sink, out int cookie)
        {
            Engine(self).Advise(Marshal.GetObjectForIUnknown(sink), out cookie);
            return 0;
        }

        static int Unadvise(IntPtr self, int cookie)
        {
            Engine(self).Unadvise(cookie);
            return 0;
        }

        static int NotImplemented(IntPtr self, IntPtr arg)
        {
            return unchecked((int)0x80004001);
        }
    }
}
