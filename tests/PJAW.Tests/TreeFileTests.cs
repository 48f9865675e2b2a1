/*
 * Saves an encrypted tree holding a group, a password-protected projector and its network camera,
 * then overwrites the file with 16 zero bytes. It then checks that a reader whose first flag is
 * false fails, while one whose first flag is true recovers every value.
 */
using System;
using System.IO;
using PJAW.DataAccesser;
using PJAW.ProjectorInformation;
using Xunit;

namespace PJAW.Tests
{
    public class TreeFileTests
    {
        [Fact]
        public void EncryptedTreeSurvivesZeroFilledFileThroughBackup()
        {
            string path = Path.Combine(Path.GetTempPath(), "pjaw-tree-" + Guid.NewGuid() + ".xml");
            var root = new RootGroup();
            var group = new GroupInfo { Name = "Hall" };
            root.Add(group);
            var pj = new DeviceInfoBase { Name = "PJ1", IpAddress = "127.0.0.1", Password = "pw" };
            pj.AroundDeviceInfos.AddDevice(new NetworkCameraInfo("127.0.0.2", "user", "cam", null));
            group.Add(pj);
            Assert.True(new XmlFileAccess<RootGroup>(path, true, true).SetData(root));
            // The device name must not appear in the written text, so the name is not stored in
            // readable form.
            Assert.DoesNotContain("PJ1", File.ReadAllText(path));

            File.WriteAllBytes(path, new byte[16]);
            RootGroup loaded;
            Assert.False(new XmlFileAccess<RootGroup>(path, false, true).GetData(out loaded));
            Assert.True(new XmlFileAccess<RootGroup>(path, true, true).GetData(out loaded));
            // Finding the node by the saved group's Id also shows that node Ids survive the round
            // trip.
            var device = (DeviceInfoBase)loaded.Find(group.Id).SubNodes[0];
            Assert.Equal("pw", device.Password);
            Assert.Equal(group.Id, device.ParentId);
            Assert.Single(loaded.GetAllProjectorList());
            Assert.Equal("cam", device.AroundDeviceInfos.GetDeviceList(AroundDeviceType.NetworkCamera)[0].Password);
            // The successful load also rewrote the file on disk, so it no longer reads as
            // zero-filled.
            Assert.False(Privatra.Crypt.Crypt.IsFilledZeroFile(path));
        }
    }
}
