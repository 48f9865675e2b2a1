#!/usr/bin/env python3
# Stand-in for the server that the firmware update tools are downloaded from (the URL an UPFM
# command carries). Any path ending in <name>.zip is answered with a zip holding <name>.exe, whose
# content is the tool given on the command line (or a few bytes). A tool that is not signed with a
# certificate that chains to a trusted root fails the service's signature check.
#
#   firmware_server.py [port] [tool file]
import http.server
import io
import re
import sys
import zipfile

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 8792
TOOL = open(sys.argv[2], "rb").read() if len(sys.argv) > 2 else b"firmware update tool"


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        name = re.search(r"([^/=]+)\.zip$", self.path)
        if not name:
            self.send_error(404)
            return
        data = io.BytesIO()
        with zipfile.ZipFile(data, "w") as archive:
            archive.writestr(name.group(1) + ".exe", TOOL)
        self.send_response(200)
        self.send_header("Content-Type", "application/zip")
        self.send_header("Content-Length", str(len(data.getvalue())))
        self.end_headers()
        self.wfile.write(data.getvalue())


http.server.HTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
