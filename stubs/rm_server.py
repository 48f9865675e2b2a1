#!/usr/bin/env python3
# Stand-in for the remote-maintenance server that PJAWRmService.exe connects to (RmServerUrl of
# PJAWRmService.exe.config). It accepts one WebSocket connection on 127.0.0.1, sends the AUTH
# request, accepts the account given on its command line, then sends each command given after
# "--" and each line of stdin, and prints every message it receives. At the end of stdin it sends
# CLOS and closes once the service has answered.
#
#   rm_server.py [port] [location] [user] [password] -- "RDAT" "PWR1 <device id>" ...
#
# Commands: RDAT; RLOG/PRV1 <ids>; PWR1/PWR0/AMT1/AMT0/REPO <ids>; UPFM <ids> <url>;
# STCH <code><value> (e.g. KPAL0030); SGCK <type> <project[:items]>; UPSC <action>;
# UPLM <licence file>; CLOS.
import base64
import hashlib
import socket
import struct
import sys
import threading
import time

args = sys.argv[1:]
commands = args[args.index("--") + 1:] if "--" in args else []
args = args[:args.index("--")] if "--" in args else args
PORT = int(args[0]) if len(args) > 0 else 8791
LOCATION = args[1] if len(args) > 1 else "LOCATION-0001"
USER = args[2] if len(args) > 2 else "rmuser"
PASSWORD = args[3] if len(args) > 3 else "rmpassword"


def field(text, width):
    return text.encode()[:width].ljust(width, b"\0")


def plain(head, command, number=0, data=b""):
    body = field(LOCATION, 40) + field(command, 4) + struct.pack("<i", number) + data
    return head.encode() + struct.pack("<i", 4 + 4 + len(body) + 4) + body + b"RQED"


def device_form(command, ids, tail=b""):
    body = field(LOCATION, 40) + field(command, 4) + struct.pack("<i", len(ids)) + b"".join(field(i, 40) for i in ids) + tail
    return b"RMQ2" + b"\1" * 8 + struct.pack("<i", 4 + 8 + 4 + len(body) + 4) + body + b"RQED"


def build(line):
    words = line.split()
    name, rest = words[0], words[1:]
    if name in ("RDAT", "CLOS", "AUTH"):
        return plain("RMRQ", name)
    if name in ("RLOG", "PRV1"):
        return plain("RMRQ", name, len(rest), b"".join(field(i, 40) for i in rest))
    if name == "STCH":
        return plain("RMRQ", name, 1, field(rest[0], 8))
    if name == "SGCK":
        return plain("RMRQ", name, int(rest[0]), rest[1].encode())
    if name == "UPSC":
        return plain("RMRQ", name, int(rest[0]))
    if name == "UPLM":
        return plain("RMRQ", name, 0, open(rest[0], "rb").read())
    if name == "UPFM":
        return device_form(name, rest[:-1], rest[-1].encode() + b"\0")
    return device_form(name, rest)


def show(data):
    head = data[:4].decode(errors="replace")
    if head == "RMR2":
        ok, ng = struct.unpack("<ii", data[60:68])
        entries = [data[i:i + 40].rstrip(b"\0").decode() for i in range(68, len(data) - 4, 40)]
        print("%s %s OK:%d NG:%d %s" % (head, data[56:60].decode(), ok, ng, " ".join(entries)), flush=True)
    else:
        rest = data[52:-4]
        numbers = [struct.unpack("<i", rest[i:i + 4])[0] for i in range(0, min(len(rest), 8), 4)]
        text = rest.replace(b"\0", b" ").decode(errors="replace").strip()
        print("%s %s %s %s" % (head, data[48:52].decode(), numbers, text[:200]), flush=True)


class Connection:
    def __init__(self, sock):
        self.sock = sock
        request = b""
        while b"\r\n\r\n" not in request:
            request += sock.recv(4096)
        key = [l.split(b":", 1)[1].strip() for l in request.split(b"\r\n") if l.lower().startswith(b"sec-websocket-key")][0]
        accept = base64.b64encode(hashlib.sha1(key + b"258EAFA5-E914-47DA-95CA-C5AB0DC85B11").digest())
        sock.sendall(b"HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + b"\r\n\r\n")

    def read(self, n):
        data = b""
        while len(data) < n:
            chunk = self.sock.recv(n - len(data))
            if not chunk:
                raise EOFError
            data += chunk
        return data

    def send(self, data, opcode=2):
        length = len(data)
        header = bytes([0x80 | opcode]) + (bytes([length]) if length < 126 else bytes([126]) + struct.pack(">H", length) if length < 65536 else bytes([127]) + struct.pack(">Q", length))
        self.sock.sendall(header + data)

    def receive(self):
        """The next message, or None once the service closes."""
        message = b""
        while True:
            first, second = self.read(2)
            length = second & 0x7F
            if length == 126:
                length = struct.unpack(">H", self.read(2))[0]
            elif length == 127:
                length = struct.unpack(">Q", self.read(8))[0]
            mask = self.read(4) if second & 0x80 else b"\0\0\0\0"
            payload = bytes(b ^ mask[i % 4] for i, b in enumerate(self.read(length)))
            if first & 0x0F == 8:
                self.send(payload[:2], 8)
                return None
            if first & 0x0F == 9:
                self.send(payload, 10)
            if first & 0x08:
                continue
            message += payload
            if first & 0x80:
                return message


def listen(conn, replies):
    """Prints each message the service sends, and counts it."""
    try:
        while True:
            message = conn.receive()
            if message is None:
                break
            show(message)
            with replies:
                replies.count += 1
                replies.last = message
                replies.notify_all()
    except (EOFError, OSError):
        pass
    with replies:
        replies.closed = True
        replies.notify_all()


def exchange(conn, replies, line):
    """Sends a command and waits for the next message (up to 60 s); False once the connection closed."""
    with replies:
        seen = replies.count
        conn.send(build(line))
        replies.wait_for(lambda: replies.count > seen or replies.closed, 60)
        return not replies.closed


server = socket.socket()
server.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
server.bind(("127.0.0.1", PORT))
server.listen(1)
print("listening on %d" % PORT, flush=True)
sock, _ = server.accept()
conn = Connection(sock)
replies = threading.Condition()
replies.count, replies.last, replies.closed = 0, b"", False
threading.Thread(target=listen, args=(conn, replies), daemon=True).start()
exchange(conn, replies, "AUTH")
answer = replies.last
accepted = answer[52:92].rstrip(b"\0").decode() == USER and answer[92:132].rstrip(b"\0").decode() == PASSWORD
conn.send(plain("RMRS", "AUTH", 0 if accepted else 1))
print("AUTH %s" % ("accepted" if accepted else "refused"), flush=True)
for line in commands + [l for l in sys.stdin if l.strip()] if accepted else []:
    if not exchange(conn, replies, line.strip()):
        break
time.sleep(1)
exchange(conn, replies, "CLOS")
conn.send(b"\x03\xe8", 8)
with replies:
    replies.wait_for(lambda: replies.closed, 10)
sock.close()
