#!/usr/bin/env python3
# Stand-in for the licence server that PJAW.exe asks to set up a licence (LicenseServerUrl in
# PJAW.exe.config). It always refuses: every request is answered
# "NG <error> <remaining attempts> <unavailable until>", the refusal form that SystemManager reads.
import http.server
import sys

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 8790
REFUSED = 1  # the setup code or licence file is not accepted


class Handler(http.server.BaseHTTPRequestHandler):
    def do_POST(self):
        self.rfile.read(int(self.headers.get("Content-Length", 0)))
        body = ("NG %d 0 -" % REFUSED).encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


http.server.HTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
