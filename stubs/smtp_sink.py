#!/usr/bin/env python3
# Stand-in for the SMTP server that PJAW.exe sends its notification mails through (SmtpServer
# and SmtpPort of the mail setting). It takes every message without authentication and prints
# one line "MAIL <from> -> <to>: <subject>" followed by the body lines, indented.
#
#   smtp_sink.py [port]
import socketserver
import sys
from email import message_from_bytes

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 2525


class Handler(socketserver.StreamRequestHandler):
    def reply(self, text):
        self.wfile.write((text + "\r\n").encode())

    def handle(self):
        self.reply("220 smtp sink")
        sender, recipients = "", []
        for line in self.rfile:
            command = line.decode(errors="replace").strip()
            verb = command[:4].upper()
            if verb in ("HELO", "EHLO"):
                self.reply("250 smtp sink")
            elif verb == "MAIL":
                sender, recipients = command[10:].strip("<> "), []
                self.reply("250 OK")
            elif verb == "RCPT":
                recipients.append(command[8:].strip("<> "))
                self.reply("250 OK")
            elif verb == "DATA":
                self.reply("354 end with .")
                data = b""
                for body in self.rfile:
                    if body in (b".\r\n", b".\n"):
                        break
                    data += body[1:] if body.startswith(b"..") else body
                message = message_from_bytes(data)
                print("MAIL %s -> %s: %s" % (sender, ", ".join(recipients), message["Subject"]), flush=True)
                for text in (message.get_payload(decode=True) or b"").decode(errors="replace").splitlines():
                    print("  " + text, flush=True)
                self.reply("250 OK")
            elif verb == "QUIT":
                self.reply("221 bye")
                return
            else:
                self.reply("250 OK")


socketserver.TCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(("127.0.0.1", PORT), Handler).serve_forever()
