# The NTControl side of the stand-ins: the greeting "NTCONTROL 0", or "NTCONTROL 1 <random>" when a
# password is set, which then expects md5("user:password:random") before the first command; each
# command "00<query>" is answered "00<answer>", or "00ER401" for a query the device does not know.
import hashlib
import os
import socketserver
import threading


class _Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def start(port, user, password, answer):
    """Serves NTControl on 127.0.0.1:port in the background; answer(query) gives the reply or None."""

    class Handler(socketserver.StreamRequestHandler):
        def handle(self):
            random = os.urandom(4).hex()
            digest = hashlib.md5(("%s:%s:%s" % (user, password, random)).encode()).hexdigest() if password else ""
            self.wfile.write(("NTCONTROL 1 %s\r" % random if password else "NTCONTROL 0\r").encode())
            first = True
            while True:
                line = b""
                while not line.endswith(b"\r"):
                    byte = self.rfile.read(1)
                    if not byte:
                        return
                    line += byte
                line = line.decode("ascii", "replace").strip("\r")
                if first and password:
                    if not line.startswith(digest):
                        self.wfile.write(b"ERRA\r")
                        return
                    line = line[len(digest):]
                first = False
                reply = answer(line[2:])
                self.wfile.write(("00" + (reply if reply is not None else "ER401") + "\r").encode())

    server = _Server(("127.0.0.1", port), Handler)
    threading.Thread(target=server.serve_forever, daemon=True).start()
    return server
