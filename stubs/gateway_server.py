#!/usr/bin/env python3
# Stand-in for the gateway server that PJAW.exe uploads its registered devices to (ServerAddress
# of the gateway server info). A GET answers OK (the connect status); each POST is printed as
# "POST <path> <n> devices" followed by each device's name and errors.
#
#   gateway_server.py [port]
import http.server
import sys
import xml.etree.ElementTree as ET

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 8793


class Handler(http.server.BaseHTTPRequestHandler):
    def answer(self):
        self.send_response(200)
        self.send_header("Content-Length", "2")
        self.end_headers()
        self.wfile.write(b"OK")

    def do_GET(self):
        self.answer()

    def do_POST(self):
        devices = ET.fromstring(self.rfile.read(int(self.headers.get("Content-Length", 0)))).findall("UploadDevice")
        print("POST %s %d devices" % (self.path, len(devices)), flush=True)
        for device in devices:
            print("  %s %s" % (device.findtext("Name"), ",".join(e.text for e in device.iter("string"))), flush=True)
        self.answer()

    def log_message(self, *args):
        pass


http.server.HTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
