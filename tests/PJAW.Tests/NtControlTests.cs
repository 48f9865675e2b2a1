/*
 * These tests check that NT control queries build their ASCII command, which is a two-digit
 * prefix, a body and a carriage return, and then parse the reply that echoes that prefix. They
 * cover a query that returns text, a query that returns a number, an error reply, and a log
 * command whose reply holds hex pairs that are decoded to bytes.
 */
using System.Text;
using Privatra.Comm.Projector.NtControl;
using Xunit;

namespace PJAW.Tests
{
    public class NtControlTests
    {
        /// <summary>
        /// This minimal log command supplies only its body and keeps the decoded reply bytes, which
        /// the test then reads back through LogBytes.
        /// </summary>
        private class LogQuery : NtControlLogCommandBase
        {
            public LogQuery() : base(4096) { }
            protected override string getCommandBody() => "QLOG";
            protected override bool onSetBinResponse(byte[] response)
            {
                _logBytes = response;
                return true;
            }
        }

        [Fact]
        public void SerialNumberQueryBuildsCommandAndParsesReply()
        {
            var q = new SerialNumberQuery();
            Assert.Equal("00QSN\r", q.GetCommand());
            // The reply after the "00" prefix and up to the carriage return is taken as the serial
            // number.
            Assert.True(q.SetResponse(Encoding.ASCII.GetBytes("00SH1234567\r")));
            Assert.Equal("SH1234567", q.SerialNumber);
            Assert.False(q.IsError);
        }

        [Fact]
        public void UsedTimeQueriesParseHoursAndRejectErrorReply()
        {
            var q = new UsedTimeExQuery();
            Assert.Equal("00QTMX\r", q.GetCommand());
            // After the "00" prefix, "001234" parses to 1234.
            Assert.True(q.SetResponse(Encoding.ASCII.GetBytes("00001234\r")));
            Assert.Equal(1234, q.UsedTime);

            var err = new UsedTimeQuery();
            // "ER401" after the prefix makes SetResponse return false and sets IsError.
            Assert.False(err.SetResponse(Encoding.ASCII.GetBytes("00ER401\r")));
            Assert.True(err.IsError);
        }

        [Fact]
        public void LogCommandDecodesHexAndFlagsHeaderOnlyReplyAsError()
        {
            var q = new LogQuery();
            Assert.Equal("01QLOG\r", q.GetCommand());
            // The log command is a single request, so it has no follow-up command.
            Assert.Null(q.GetNextCommand());
            // After the "01" prefix, "0241FF" decodes in pairs to 0x02, 0x41 and 0xFF.
            Assert.True(q.SetResponse(Encoding.ASCII.GetBytes("010241FF\r")));
            Assert.Equal(new byte[] { 0x02, 0x41, 0xFF }, q.LogBytes);
            Assert.True(q.IsCompleted);

            var err = new LogQuery();
            // A reply that carries only one byte after the prefix is refused as an error.
            Assert.False(err.SetResponse(Encoding.ASCII.GetBytes("0102\r")));
            Assert.True(err.IsError);
            var wrong = new LogQuery();
            // A reply with prefix "00" instead of this command's "01" is refused as invalid rather
            // than as an error.
            Assert.False(wrong.SetResponse(Encoding.ASCII.GetBytes("0041\r")));
            Assert.False(wrong.IsValid);
        }
    }
}
