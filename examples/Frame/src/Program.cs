// The example frame: plays an FDT frame's part for one DTM, and no more. It finds the DTM class
// by its ProgId (or class name) in the assemblies beside it, creates it, and runs the steps given
// on its command line in order, printing what each returned and every callback the DTM makes.
using System;
using System.Linq;
using System.Xml.Linq;
using Jigfdt.COMInterop;
using Jigfdt.Fdt100;

namespace Frame
{
    /// <summary>
    /// The command line after the DTM's name, read one word at a time.
    /// </summary>
    public class Steps
    {
        private readonly string[] args;
        private int index = 1;

        public Steps(string[] args)
        {
            this.args = args;
        }

        public bool More
        {
            get { return index < args.Length; }
        }

        public string Peek()
        {
            return More ? args[index] : "";
        }

        public string Next()
        {
            return More ? args[index++] : "";
        }
    }

    public static class Program
    {
        const string Usage =
@"usage: Frame PROGID|CLASS STEP...
steps: new | load FILE | save FILE | info | functions | params | setparams [tag=T] [path=P]
       channel | online | offline | scan [MS] | cancel | child connect ADDR [dpv0] | child read SLOT INDEX
       child write SLOT INDEX HEX | child command CMD [HEX] | child disconnect | child abort | addchild TAG ADDR
       compare FILE | verify | open FUNCTION [MS] | release | wait MS";

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine(Usage);
                return 1;
            }
            Host host = new Host();
            if (!host.Create(args[0]))
            {
                return 1;
            }
            Steps steps = new Steps(args);
            try
            {
                while (steps.More)
                {
                    string step = steps.Next();
                    if (!host.Run(step, steps))
                    {
                        Console.WriteLine("unknown step " + step);
                        Console.WriteLine(Usage);
                        return 1;
                    }
                    host.OpenPendingControls();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("step failed: " + e);
                host.Shutdown(1);
            }
            host.Shutdown(0);
            return 0;
        }

        /// <summary>
        /// The type whose [ProgId] is name, or whose full or short name is name, in the
        /// assemblies beside the frame.
        /// </summary>
        public static Type FindType(string name)
        {
            foreach (string file in System.IO.Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                Type[] types;
                try
                {
                    types = System.Reflection.Assembly.LoadFrom(file).GetTypes();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (Type type in types)
                {
                    var progId = (System.Runtime.InteropServices.ProgIdAttribute)System.Attribute.GetCustomAttribute(type, typeof(System.Runtime.InteropServices.ProgIdAttribute));
                    if ((progId != null && progId.Value == name) || type.FullName == name || type.Name == name)
                    {
                        return type;
                    }
                }
            }
            return null;
        }

        public static void Print(string what, object value)
        {
            string text = value == null ? "(null)" : value.ToString();
            Console.WriteLine(text.Contains("\n") || text.Length > 60 ? what + ":\n" + text : what + ": " + text);
        }

        /// <summary>
        /// The first attribute of that local name anywhere in the document, or "".
        /// </summary>
        public static string Attribute(string xml, string localName)
        {
            try
            {
                return XDocument.Parse(xml).Descendants().SelectMany(e => e.Attributes())
                    .Where(a => a.Name.LocalName == localName).Select(a => a.Value).FirstOrDefault() ?? "";
            }
            catch (System.Xml.XmlException)
            {
                return "";
            }
        }
    }
}
