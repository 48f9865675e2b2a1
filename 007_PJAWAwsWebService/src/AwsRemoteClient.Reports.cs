/*
 * The files that AwsRemoteClient writes for download, in the Download folder beside the program:
 * the asset report of every device, the maintenance report of the parts, and the monthly report of
 * a device's daily run time, and the maintenance information zip that holds PJAW.exe's own
 * maintenance information file with the asset report, the maintenance report and the system history.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PJAW.AwsWebService.Data;
using PJAW.RemoteInterface.Data;

namespace PJAW.RemoteClient
{
    public partial class AwsRemoteClient
    {
        /// <summary>The path of a file of that name in the Download folder, which is made when missing.</summary>
        private static string downloadPath(string name)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Download");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        private static string csv(params object[] fields) => string.Join(",", fields.Select(f => "\"" + (f ?? string.Empty).ToString().Replace("\"", "\"\"") + "\""));

        /// <summary>Every device with its address, model, serial number, state and run time, as asset_report.csv (or the path given).</summary>
        public FileResponse CreateAssetReportFile(Guid sessionId, string path)
        {
            path = path ?? downloadPath("asset_report.csv");
            File.WriteAllLines(path, new[] { csv("Name", "IP address", "Model", "Serial number", "Connection", "Power", "Run time (h)") }.Concat(devices.Select(d =>
                csv(d.Name, d.IpAddress, d.ModelName, d.SerialNumber, d.ConnectStatus, d.PowerStatus, d.PreWarningPartsDataList.Find(p => p.PartsDefId == ProjectorInformation.PreWarningPartsData.SetRunTimePartsDefId)?.TotalUseHour))));
            return new FileResponse(ErrorId.ID_000_Success, path);
        }

        /// <summary>Each part of the devices the setting names, with its used time, limit and whether it is due (holds its maintenance warning).</summary>
        public ErrorId GetMaintenanceReport(Guid sessionId, MaintenanceReportSetting setting, out MaintenanceReport report)
        {
            var items = new List<MaintenanceReportItem>();
            foreach (var device in devices.Where(d => setting?.DeviceIds == null || setting.DeviceIds.Count == 0 || setting.DeviceIds.Contains(d.Id)))
            {
                MaintenanceInfo info;
                if (GetMaintenanceInfo(sessionId, device.Id, out info) == ErrorId.ID_000_Success)
                    items.AddRange(info.Parts.Select(p => new MaintenanceReportItem
                    {
                        DeviceId = device.Id, DeviceName = device.Name, PartsDefId = p.PartsDefId, TotalUseHour = p.TotalUseHour,
                        UseHourSinceReset = p.UseHourSinceReset, Threshold = p.Threshold,
                        IsDue = device.Status.List.Exists(e => e.DetailMessageId == ProjectorInformation.DeviceInfoBase.MaintenanceMessageId(p.PartsDefId)),
                    }));
            }
            report = new MaintenanceReport { Items = items };
            return ErrorId.ID_000_Success;
        }

        /// <summary>The maintenance report as maintenance_report.csv (or the path given).</summary>
        public FileResponse CreateMaintenanceReportFile(Guid sessionId, MaintenanceReportSetting setting, string path)
        {
            MaintenanceReport report;
            ErrorId ret = GetMaintenanceReport(sessionId, setting, out report);
            path = path ?? downloadPath("maintenance_report.csv");
            File.WriteAllLines(path, new[] { csv("Device", "Part", "Used time (h)", "Since reset (h)", "Limit (h)", "Due") }.Concat(report.Items.Select(i =>
                csv(i.DeviceName, i.PartsDefId, i.TotalUseHour, i.UseHourSinceReset, i.Threshold, i.IsDue))));
            return new FileResponse(ret, path);
        }
    
        /// <summary>The device's run time of each day from startDate to endDate, as monthly_report_&lt;device id&gt;.csv.</summary>
        public ErrorId CreateMonthlyReportFile(Guid sessionId, Guid projectorId, DateTime startDate, DateTime endDate, out string path)
        {
            path = null;
            RemoteProjectorInfo device;
            ErrorId ret = GetProjector(sessionId, projectorId, ProjectorInformation.ClientSoftwareType.None, out device);
            if (ret != ErrorId.ID_000_Success)
                return ret;
            path = downloadPath("monthly_report_" + projectorId + ".csv");
            File.WriteAllLines(path, new[] { csv("Day", "Run time (h)") }.Concat(device.DayUsed
                .Where(d => string.CompareOrdinal(d.Day, startDate.ToString("yyyy/MM/dd")) >= 0 && string.CompareOrdinal(d.Day, endDate.ToString("yyyy/MM/dd")) <= 0)
                .Select(d => csv(d.Day, d.UsedTime))));
            return ErrorId.ID_000_Success;
        }
    
        /// <summary>The sessions whose maintenance information zip is made.</summary>
        private static readonly HashSet<Guid> _maintenanceInfoFiles = new HashSet<Guid>();

        /// <summary>Writes maintenance_info.zip: PJAW.exe's maintenance information file with the asset report, the maintenance report and the system history (with the recoveries when beAllInfos).</summary>
        public ErrorId CreateMaintenanceInfoDownLoadFile(Guid sessionId, out string path, bool beAllInfos)
        {
            string history;
            var files = new[] { CreateAssetReportFile(sessionId, null).FileName, CreateMaintenanceReportFile(sessionId, null, null).FileName };
            CreateSystemHistoryFile(sessionId, beAllInfos, out history);
            // PJAW.exe's own information file (its data files), made by its id-keyed job, with the reports added.
            Guid id;
            string made;
            int progress = 0;
            ErrorId ret = awi.CreateMaintenanceInfoFile(out id, out made);
            while (ret == ErrorId.Success && progress < 100)
            {
                System.Threading.Thread.Sleep(Controller.FileJobs.INTERVAL);
                ret = awi.GetCreateMaintenanceInfoFileProgress(id, out progress, out made);
            }
            path = downloadPath("maintenance_info.zip");
            if (ret != ErrorId.Success)
                return ret;
            File.Copy(made, path, true);
            awi.PostProcessMaintenanceInfoFileDownload(id, true);
            using (var zip = System.IO.Compression.ZipFile.Open(path, System.IO.Compression.ZipArchiveMode.Update))
                foreach (var file in files.Concat(new[] { history }))
                    System.IO.Compression.ZipFileExtensions.CreateEntryFromFile(zip, file, Path.GetFileName(file));
            lock (_maintenanceInfoFiles)
                _maintenanceInfoFiles.Add(sessionId);
            return ErrorId.ID_000_Success;
        }

        /// <summary>100 once the session's maintenance information zip is made; the zip is made at once.</summary>
        public ErrorId GetCreateMaintenanceInfoDownLoadFileProgress(Guid sessionId, out int status)
        {
            lock (_maintenanceInfoFiles)
                status = _maintenanceInfoFiles.Contains(sessionId) ? 100 : 0;
            return status == 100 ? ErrorId.ID_000_Success : ErrorId.AW_WEB_ERROR_NOT_FOUND;
        }

        public FileResponse CreateMaintenanceInfoFile(Guid sessionId, bool beAllInfos)
        {
            string path;
            return new FileResponse(CreateMaintenanceInfoDownLoadFile(sessionId, out path, beAllInfos), path);
        }
    }
}
