/*
 * SocketOptions adds a Port setting to the response-time options, loaded with a default of 139 and
 * saved with the inherited settings. SocketScanner works out its port once at construction from
 * the address and that option.
 */
namespace Sysavik.NetViewer.Plugins.API {
    //=======================================================================
    public class SocketOptions : ResponseTimeOptions {
        public SocketOptions(IOptionsLoader loader) : base(loader) {
            Port  = loader.GetIntDef("Port", 139);
        }

        public override void Save(IOptionsWriter writer) {
            // Saving the base settings first keeps the inherited values in the written output.
            base.Save(writer);
            writer.SetInt("Port", Port);
        }

        public int Port { get; set; }
    }

    //=======================================================================
    public abstract class SocketScanner : DnsScanner {
        private readonly int port;

        public SocketScanner(string address, SocketOptions options, ScanCompletedCallback callback, object userObject) : base(address, options, callback, userObject) {
            // The port is fixed here, so later changes to Options.Port do not affect an existing
            // scanner.
            this.port = ScannerUtils.GetPortFromAddressDef(address, options.Port);
        }
        //-------------------------------------------------------------------
       
        public new SocketOptions Options {
            get { return (SocketOptions)base.Options; }
        }
        public int Port {
            get { return port; }
        }
    }
}
