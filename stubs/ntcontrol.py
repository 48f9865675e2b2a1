# The line protocols of the stand-ins. serve_lines runs a server of CR-terminated lines behind a
# greeting with an optional MD5 challenge; start serves NTControl on it: the greeting "NTCONTROL 0",
# or "NTCONTROL 1 <random>" when a password is set, which then expects md5("user:password:random")
# before the first command; each command "00<query>" is answered "00<answer>", or "00ER401" for a
# query the device does not know.
import hashlib
import os
import socketserver
import threading


class _Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def serve_lines(port, greeting, digest, refusal, reply, background=True):
    """greeting(random) and digest(random) ("" for none) open a session; reply(line) answers each
    line; a first line without the digest gets refusal and the session ends."""

    class Handler(socketserver.StreamRequestHandler):
        def handle(self):
            random = os.urandom(4).hex()
            expected = digest(random)
            self.wfile.write((greeting(random) + "\r").encode())
            first = True
            while True:
                line = b""
                while not line.endswith(b"\r"):
                    byte = self.rfile.read(1)
                    if not byte:
                        return
                    line += byte
                line = line.decode("ascii", "replace").strip("\r\n")
                if first and expected:
                    if not line.startswith(expected):
                        self.wfile.write((refusal + "\r").encode())
                        return
                    line = line[len(expected):]
                first = False
                self.wfile.write((reply(line) + "\r").encode())

    server = _Server(("127.0.0.1", port), Handler)
    if background:
        threading.Thread(target=server.serve_forever, daemon=True).start()
    else:
        server.serve_forever()
    return server


def start(port, user, password, answer):
    """Serves NTControl on 127.0.0.1:port in the background; answer(query) gives the reply or None."""
    def reply(line):
        value = answer(line[2:])
        return "00" + (value if value is not None else "ER401")

    return serve_lines(port, lambda random: "NTCONTROL 1 %s" % random if password else "NTCONTROL 0",
                       lambda random: hashlib.md5(("%s:%s:%s" % (user, password, random)).encode()).hexdigest() if password else "",
                       "ERRA", reply)
