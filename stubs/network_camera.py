#!/usr/bin/env python3
# Stand-in for a network camera: it serves its current image (a small JPEG it makes up, numbered
# by request) at any path over HTTP, and asks for the account given on its command line, if any.
# At a path ending in /dio it answers its digital input instead: "1" while it detects, "0" else
# (environment CAMERA_DIO, default 0).
#   stubs/network_camera.py [port] [user] [password]
import base64
import http.server
import os
import sys

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 80
ACCOUNT = "%s:%s" % (sys.argv[2], sys.argv[3]) if len(sys.argv) > 3 else None
count = 0


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        global count
        if ACCOUNT and self.headers.get("Authorization") != "Basic " + base64.b64encode(ACCOUNT.encode()).decode():
            self.send_response(401)
            self.send_header("WWW-Authenticate", 'Basic realm="camera"')
            self.end_headers()
            return
        if self.path.endswith("/dio"):
            body = os.environ.get("CAMERA_DIO", "0").encode()
            self.send_response(200)
            self.send_header("Content-Length", str(len(body)))
            self.end_headers()
            self.wfile.write(body)
            return
        count += 1
        # Start and end of image markers around a comment with the frame number.
        comment = ("frame %d" % count).encode()
        body = b"\xff\xd8\xff\xfe" + (len(comment) + 2).to_bytes(2, "big") + comment + b"\xff\xd9"
        self.send_response(200)
        self.send_header("Content-Type", "image/jpeg")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


http.server.HTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
