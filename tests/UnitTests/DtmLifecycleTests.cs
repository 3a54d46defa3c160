using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DTMBase;
using Jigfdt.COMInterop;
using Jigfdt.Fdt100;
using SolriNix;
using Xunit;

namespace UnitTests
{
    // The offline jobs every DTM shares, run on SolriNixDTM with the example frame as container.
    [Collection("Gateway")]
    public class DtmLifecycleTests
    {
        /// <summary>
        /// The order is persistence InitNew, Environment, IDtm.InitNew, then Config. Each step is
        /// asserted so that a failure shows which step refused, and the result is in
        /// DTMState.Configured.
        /// </summary>
        internal static T Configured<T>(Frame.Host host) where T : DTM, new()
        {
            T dtm = new T();
            ((UCOMIPersistPropertyBag)dtm).InitNew();
            Assert.True(((IDtm)dtm).Environment("DTM1", host));
            Assert.True(((IDtm)dtm).InitNew(""));
            Assert.True(((IDtm)dtm).Config(Frame.Host.UserInfo));
            return dtm;
        }

        static string[] FunctionIds(IDtm dtm)
        {
            // This is the same FunctionID collection as in DTMBaseTests, read here through
            // IDtm.GetFunctions.
            return XDocument.Parse(dtm.GetFunctions("")).Descendants().Select(e => (string)e.Attribute("FunctionID")).Where(v => !string.IsNullOrEmpty(v)).ToArray();
        }

        [Fact]
        public void NewInstanceIsConfiguredAndRefusesASecondInitNew()
        {
            SolriNixDTM dtm = Configured<SolriNixDTM>(new Frame.Host());
            Assert.Equal(DTMState.Configured, dtm.DTMState);
            // A configured instance refuses InitNew, so a project cannot be reset over existing
            // data.
            Assert.False(((IDtm)dtm).InitNew(""));
        }

        [Fact]
        public void SavedProjectLoadsBackTagAndPath()
        {
            var host = new Frame.Host();
            SolriNixDTM dtm = Configured<SolriNixDTM>(host);
            dtm.DTMDeviceConfig.SetTag("Line 4");
            dtm.DTMDeviceConfig.SetParameterItemValue("IpAddress", "127.0.0.1,1,0");
            var bag = new Frame.PropertyBag();
            ((UCOMIPersistPropertyBag)dtm).Save(bag, true, true);

            // The bag is loaded into a fresh instance before Environment is called. Environment
            // and Config must still succeed afterwards, as asserted below.
            var loaded = new SolriNixDTM();
            ((UCOMIPersistPropertyBag)loaded).Load(bag, null);
            Assert.Equal("Line 4", loaded.DTMDeviceConfig.GetTag());
            Assert.Equal("127.0.0.1,1,0", loaded.DTMDeviceConfig.GetParameterItemValue("IpAddress"));
            Assert.True(((IDtm)loaded).Environment("DTM2", host));
            Assert.True(((IDtm)loaded).Config(Frame.Host.UserInfo));

            // A configured DTM takes no second load.
            ((UCOMIPersistPropertyBag)dtm).Load(new Frame.PropertyBag(), null);
            Assert.Equal("Line 4", dtm.DTMDeviceConfig.GetTag());
        }

        [Fact]
        public void InformationAndFunctionsParseAndFollowTheOnlineState()
        {
            SolriNixDTM dtm = Configured<SolriNixDTM>(new Frame.Host());
            Assert.Equal("DeviceInformation", XDocument.Parse(((IDtmInformation)dtm).GetInformation()).Root.Name.LocalName);
            // Offline gives 52 and 53. After SetCommunication, function 4 is appended, so it is
            // listed only online.
            Assert.Equal(new[] { "52", "53" }, FunctionIds(dtm));
            ((IDtm)dtm).SetCommunication(null);
            Assert.Equal(new[] { "52", "53", "4" }, FunctionIds(dtm));
        }

        [Fact]
        public void SetParametersTakesTheTagOnlyFromAConfiguredUser()
        {
            var host = new Frame.Host();
            SolriNixDTM dtm = Configured<SolriNixDTM>(host);
            XDocument parameters = XDocument.Parse(((IDtmParameter)dtm).GetParameters(""));
            // The tag attribute is matched by local name, so the test holds whatever prefix the
            // document uses for it.
            parameters.Descendants().Attributes().First(a => a.Name.LocalName == "tag").Value = "Renamed";
            Assert.True(((IDtmParameter)dtm).SetParameters("", parameters.ToString()));
            Assert.Equal("Renamed", dtm.DTMDeviceConfig.GetTag());

            // Before Config the user is an observer, and the parameters are refused.
            var unconfigured = new SolriNixDTM();
            ((UCOMIPersistPropertyBag)unconfigured).InitNew();
            ((IDtm)unconfigured).Environment("DTM2", host);
            // This is the document that the configured DTM accepted above, so the refusal comes
            // from the user state alone.
            Assert.False(((IDtmParameter)unconfigured).SetParameters("", parameters.ToString()));
        }

        [Fact]
        public void ConfigurationDialogSavesThePath()
        {
            SolriNixDTM dtm = Configured<SolriNixDTM>(new Frame.Host());
            var dialog = new GatewayConfigurationUC();
            Assert.True(dialog.Init("ax1", "", dtm));
            ((System.Windows.Forms.TextBox)typeof(GatewayConfigurationUC).GetField("txtCIPPath", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Text = "127.0.0.1";
            // Sender and event args are null, so the handler must not use them.
            typeof(GatewayConfigurationUC).GetMethod("cmdOk_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, null });
            Assert.Equal("127.0.0.1", dtm.DTMDeviceConfig.GetParameterItemValue("IpAddress"));
        }

        [Fact]
        public void ShortAddressDialogSetsTheChildAddressAndKeepsItForTextThatIsNoNumber()
        {
            // The FF DTM, as it reads a child's address back into the dialog.
            Frame.Host host = Gateway.Frame("Sydenex.FFLinkDTM", "new", "addchild", "C1", "3");
            var dialog = new SlaveAddressUC();
            Assert.True(dialog.Init("ax1", "", host.Dtm));
            var address = (System.Windows.Forms.TextBox)typeof(SlaveAddressUC).GetField("txtNodeAddress", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            Assert.Equal("3", address.Text);
            MethodInfo ok = typeof(SlaveAddressUC).GetMethod("cmdOk_Click", BindingFlags.NonPublic | BindingFlags.Instance);
            // "abc" is not a number, so the child keeps address 3 rather than getting 0 or an
            // error.
            address.Text = "abc";
            ok.Invoke(dialog, new object[] { null, null });
            Assert.Contains("busAddress=\"3\"", host.Child.GetParameters(""));
            address.Text = "7";
            ok.Invoke(dialog, new object[] { null, null });
            Assert.Contains("busAddress=\"7\"", host.Child.GetParameters(""));
        }

        [Fact]
        public void AControlTheFrameClosedTakesNoLockUpdate()
        {
            Frame.Host host = Gateway.Frame("Sydenex.PALinkDTM", "new", "open", "Configuration", "100");
            // The dialog, disposed with its window, would throw on the unlock.
            ((IFdtEvents)host.Dtm).OnUnlockDataSet("DTM1", "");
        }

        [Fact]
        public void CompareFindsDifferencesAndVerifyFollowsTheData()
        {
            var host = new Frame.Host();
            SolriNixDTM dtm = Configured<SolriNixDTM>(host);
            SolriNixDTM other = Configured<SolriNixDTM>(host);
            host.AddToTopology("OTHER", other);
            IDtmDiagnosis diagnosis = dtm;
            // Verify is false before any parameters have been set on the DTM.
            Assert.False(diagnosis.Verify());
            Assert.True(diagnosis.InitCompare("OTHER"));
            // The two instances were configured the same way, so they compare equal until the
            // other's tag changes.
            Assert.True(diagnosis.Compare());
            other.DTMDeviceConfig.SetTag("Different");
            Assert.False(diagnosis.Compare());
            Assert.True(diagnosis.ReleaseCompare());
            // Writing the DTM's own parameters back into itself is what makes Verify pass.
            Assert.True(((IDtmParameter)dtm).SetParameters("", ((IDtmParameter)dtm).GetParameters("")));
            Assert.True(diagnosis.Verify());
        }

        [Theory]
        [InlineData("Sydenex.FFLinkDTM")]
        [InlineData("Sydenex.FFLinkFTDTM")]
        [InlineData("Sydenex.PALinkDTM")]
        [InlineData("Sydenex.PALinkFTDTM")]
        [InlineData("BelveVik.ILX56PBMDTM")]
        [InlineData("DTMBase.DTMHARTGateway")]
        [InlineData("DTMBase.DTMDVSHARTGateway")]
        public void ChildOnTheChannelsProtocolIsAccepted(string progId)
        {
            var host = new Frame.Host();
            Assert.True(host.Create(progId));
            Assert.True(host.Run("new", new Frame.Steps(new string[0])));
            // The index is boxed because get_Item takes it by ref as an object.
            object index = 1;
            IFdtChannel channel = ((IDtmChannel)host.Dtm).GetChannels().get_Item(ref index);
            // The child offers exactly the channel's own protocols, so every listed gateway must
            // accept it.
            host.AddToTopology("PT_03", new Frame.ChildDevice("PT_03", 3, ((IFdtCommunication)channel).GetSupportedProtocols()));
            Assert.True(((IFdtChannelSubTopology)channel).ValidateAddChild("PT_03"));
        }

        [Fact]
        public void ReleaseReportsToTheFrame()
        {
            SolriNixDTM dtm = Configured<SolriNixDTM>(new Frame.Host());
            // The release calls run in the order the frame makes them, and each must report
            // success.
            Assert.True(((IDtm)dtm).PrepareToReleaseCommunication());
            Assert.True(((IDtm)dtm).ReleaseCommunication());
            Assert.True(((IDtm)dtm).PrepareToDelete());
            Assert.True(((IDtm)dtm).PrepareToRelease());
        }
    }
}
