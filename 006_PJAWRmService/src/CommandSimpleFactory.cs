/*
 * Turns a received binary message into the command object that will handle it. Create reads two
 * command strings from the message and chooses a command class by matching them.
 * CreateConnectionCommand handles the connection handshake and close messages. Both methods pass
 * the location, client, timers and receive time through to the command's constructor. The caller
 * then runs the returned command.
 */
using PJAW.RemoteInterface;
using PJAWRmService.Helper;
using PJAWRmService.Utilities;
using System;
using System.Threading.Tasks;

namespace PJAWRmService
{
    /// <summary>
    /// コマンドファクトリー
    /// </summary>
    public static class CommandSimpleFactory
    {
        /// <summary>
        /// コマンドを作成する
        /// </summary>
        /// <param name="recData">受信データ</param>
        /// <param name="locationId">LocationID</param>
        /// <returns></returns>
        public static CommandBase Create(byte[] recData, string locationId, IAwsRemoteClientForRm clientForRm, DateTime receiveDate, out string commandString)
        {
            // Both strings come from CommandBase. The first picks most commands; the second is
            // used only when the first matches none of the known cases.
            var recCommandStr = CommandBase.GetCommandString(recData);
            var recCommandStr2 = CommandBase.GetCommandString2(recData);

            // The out value reports whichever string chose the command, so that later logging
            // names the right one.
            commandString = recCommandStr;

            switch (recCommandStr)
            {
                case CukControlCommand.COMMAND_STRING:
                    return new CukControlCommand(locationId, clientForRm, receiveDate);
                case SettingChangeCommand.COMMAND_STRING:
                    return new SettingChangeCommand(locationId, clientForRm, receiveDate);
                case UpdateMmcsScheduleCommand.COMMAND_STRING:
                    return new UpdateMmcsScheduleCommand(locationId, clientForRm, receiveDate);
                case RequestDataCommand.COMMAND_STRING:
                    return new RequestDataCommand(locationId, receiveDate);
                case RequestLogCommand.COMMAND_STRING:
                    return new RequestLogCommand(locationId, receiveDate);
                case RequestRemotePreviewCommand.COMMAND_STRING:
                    return new RequestRemotePreviewCommand(locationId, receiveDate);
                case UpdateLicenseCommand.COMMAND_STRING:
                    return new UpdateLicenseCommand(locationId, receiveDate);
                // Any first string not matched above ends up here, so an unknown code never
                // returns null from Create.
                default:
                    if (recCommandStr2 == FirmwareUpdateCommand.COMMAND_STRING)
                    {
                        commandString = recCommandStr2;
                        return new FirmwareUpdateCommand(locationId, receiveDate);
                    }
                    // Every second string other than the firmware code becomes a device control
                    // command. DeviceControlCommand then maps it to a control word, such as PWR1
                    // to "PowerOn".
                    commandString = recCommandStr2;
                    return new DeviceControlCommand(recCommandStr2, locationId, receiveDate);
            }
        }

        /// <summary>
        /// The checks run in a fixed order: auth request, auth response, close from server, then
        /// close response. The first match wins. The timers and the close callback are handed to
        /// the commands that need them.
        /// </summary>
        public static CommandBase CreateConnectionCommand(byte[] recData, string locationId, string username, string password, 
            DateTime receiveDate, System.Timers.Timer connTimer, System.Timers.Timer clTimer, Func<Task> callClose)
        {
            // 認証リクエスト
            if (AuthRequest.IsCorrespondCommand(recData))
            {
                return new AuthRequest(locationId, username, password, receiveDate, connTimer, callClose);
            }
            // 認証レスポンス
            else if (AuthResponse.IsCorrespondCommand(recData, CommandBase.GetCommandString(recData)))
            {
                return new AuthResponse(locationId, connTimer, receiveDate);
            }
            // クローズリクエスト受信
            else if (CloseRequestFromServer.IsCorrespondCommand(recData))
            {
                return new CloseRequestFromServer(locationId, receiveDate);
            }
            // クローズレスポンス受信
            else if (CloseResponse.IsCorrespondCommand(recData, CommandBase.GetCommandString(recData)))
            {
                return new CloseResponse(locationId, clTimer, callClose, receiveDate);
            }
            else
            {
                // A message that matches no handshake or close type gives null, so the caller must
                // check for it.
                return null;
            }
        }

        public static CloseRequestFromClient CreateCloseRequestFromClient(string locationId, System.Timers.Timer clTimer)
        {
            return new CloseRequestFromClient(locationId, clTimer);
        }
    }
}
