#!/usr/bin/env python3
# Stand-in for a projector on the PJLink port (class 1). It keeps a state of its own - power, AV
# mute, input, the six error digits of ERST, lamp hours, name, maker and model - answers the
# queries from that state and changes it on the settings it accepts. Power-on takes effect at once.
# With an HTTP port it also serves the picture it shows (a small JPEG) at any path there; with an
# NTControl port it answers the serial number (QSN, environment PJ_SERIAL), used time (QTM) and
# sensor readings (QSE:<number>, from SENSORS or the environment PJ_SENSOR_<number>) there, asking
# user PJ_USER (default admin) and the password when one is given. The readings are those of
# the model PJ-SENSOR of 005_PJAW/Definitions/models.def: temperatures "current warning shutdown",
# a fan "voltage threshold rpm target-rpm", AC voltage and current, brightness, light drive, a menu
# setting, the filter's used and warning hours and the lamp hours.
#   stubs/projector.py [port] [password] [model] [http port] [ntcontrol port]
#   e.g. stubs/projector.py 4352 "" PT-X1 8081 1024
import hashlib
import ntcontrol
import http.server
import os
import sys
import threading

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 4352
PASSWORD = sys.argv[2] if len(sys.argv) > 2 else ""
STATE = {
    "POWR": "0", "AVMT": "30", "INPT": "11", "ERST": os.environ.get("PJ_ERST", "000000"),
    "LAMP": "1200 0", "NAME": "Stand-in", "INF1": "Stand-in", "INF2": sys.argv[3] if len(sys.argv) > 3 else "PJ-STANDIN",
    "INFO": "", "CLSS": "1", "INST": "11 31",
}
SENSORS = {
    "001": "38 70 80", "002": "42 75 85", "010": "12.0 10.5 3000 3100", "020": "100", "021": "2.5",
    "030": "3900", "031": "4300", "032": "80", "040": "NORMAL", "050": "120", "051": "400",
}
SETTABLE = {"POWR": ("0", "1"), "AVMT": ("10", "11", "20", "21", "30", "31"), "INPT": ("11", "31")}


def answer(line):
    if len(line) < 7 or not line.startswith("%1"):
        return "%1" + line[2:6] + "=ERR1"
    command, param = line[2:6], line[7:]
    if command not in STATE:
        return "%1" + command + "=ERR1"
    if param == "?":
        return "%1" + command + "=" + STATE[command]
    if param not in SETTABLE.get(command, ()):
        return "%1" + command + "=ERR2"
    if command in ("AVMT", "INPT") and STATE["POWR"] != "1":
        return "%1" + command + "=ERR3"
    STATE[command] = param
    print("%s %s" % (command, param), flush=True)
    return "%1" + command + "=OK"


class Picture(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        body = b"\xff\xd8\xff\xfe\x00\x09picture\xff\xd9"
        self.send_response(200)
        self.send_header("Content-Type", "image/jpeg")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if len(sys.argv) > 5:
    ntcontrol.start(int(sys.argv[5]), os.environ.get("PJ_USER", "admin"), PASSWORD,
                    lambda query: {"QSN": os.environ.get("PJ_SERIAL", "SN0001"), "QTM": STATE["LAMP"].split()[0], "QSE:060": STATE["LAMP"].split()[0]}.get(
                        query, os.environ.get("PJ_SENSOR_" + query[4:], SENSORS.get(query[4:])) if query.startswith("QSE:") else None))
if len(sys.argv) > 4:
    threading.Thread(target=http.server.HTTPServer(("127.0.0.1", int(sys.argv[4])), Picture).serve_forever, daemon=True).start()
ntcontrol.serve_lines(PORT, lambda random: "PJLINK 1 %s" % random if PASSWORD else "PJLINK 0",
                      lambda random: hashlib.md5((random + PASSWORD).encode()).hexdigest() if PASSWORD else "",
                      "PJLINK ERRA", answer, background=False)
