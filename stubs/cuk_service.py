#!/usr/bin/env python3
# Stand-in for the web service of the geometry calibration tool (GeoCukServiceUrl of
# PJAW.exe.config, default http://127.0.0.1:8794/cuk/). PJAW.exe posts each request to the URL
# followed by its type, as "key=value" lines (user, password, and project, items, target or
# schedule lines); the stand-in prints the request, keeps its projects (given on its command
# line), its running state and the last schedule list, and answers "OK" with its answer lines, or
# "NG <reason>" for a wrong account or an unknown project.
#   stubs/cuk_service.py [port] [user] [password] -- [project ...]
import http.server
import sys

args = sys.argv[1:]
PROJECTS = args[args.index("--") + 1:] if "--" in args else []
args = args[:args.index("--")] if "--" in args else args
PORT = int(args[0]) if len(args) > 0 else 8794
ACCOUNT = (args[1], args[2]) if len(args) > 2 else None
STATE = {"running": True, "application": 0, "schedules": []}


def answer(request, values):
    if ACCOUNT and (values.get("user"), values.get("password")) != ACCOUNT:
        return ["NG account"]
    if request == "GetProjectList":
        return ["OK"] + PROJECTS
    if request == "GetRMIAInformation":
        return ["OK", "projects=%d" % len(PROJECTS), "running=%s" % STATE["running"], "schedules=%d" % len(STATE["schedules"])]
    if request in ("Start", "End"):
        STATE["running"] = request == "Start"
        return ["OK"]
    if request == "CheckGeoWebServiceStatus":
        return ["OK", "running" if STATE["running"] else "stopped"]
    if request in ("SetGeoCukRecalibration", "SetGeoCukMisalignment"):
        if values.get("project") not in PROJECTS:
            return ["NG unknown project"]
        STATE["application"] += 1
        return ["OK", str(STATE["application"])]
    if request == "SetMMCSScheduleListInfo":
        STATE["schedules"] = values.get("schedule", [])
        return ["OK"]
    return ["NG unknown request"]


class Handler(http.server.BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode()
        values = {}
        for line in body.split("\n"):
            key, _, value = line.partition("=")
            if key == "schedule":
                values.setdefault(key, []).append(value)
            elif key:
                values[key] = value
        request = self.path.rstrip("/").split("/")[-1]
        reply = answer(request, values)
        print("%s %s -> %s" % (request, " ".join("%s=%s" % kv for kv in values.items() if kv[0] != "password"), reply[0]), flush=True)
        data = "\n".join(reply).encode()
        self.send_response(200)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


print("listening on %d" % PORT, flush=True)
http.server.HTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
