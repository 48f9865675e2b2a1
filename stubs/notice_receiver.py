#!/usr/bin/env python3
# Stand-in for the MMCS scheduler and SWA700, which PJAW.exe tells of the MMCS command schedules
# (MmcsSchedulerUrl and Swa700Url of PJAW.exe.config, default http://127.0.0.1:8795/mmcs/ and
# .../swa700/). It takes every notice posted to it and prints it as "<path> <line> | <line> ...".
#   stubs/notice_receiver.py [port]
import http.server
import sys

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 8795


class Handler(http.server.BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode()
        print("%s %s" % (self.path, " | ".join(l for l in body.split("\n") if l)), flush=True)
        self.send_response(200)
        self.send_header("Content-Length", "2")
        self.end_headers()
        self.wfile.write(b"OK")

    def log_message(self, *args):
        pass


print("listening on %d" % PORT, flush=True)
http.server.HTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
