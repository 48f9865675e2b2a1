#!/usr/bin/env python3
# Stand-in for the SNMP manager that PJAW.exe sends its traps to (TrapAddress and TrapPort of the
# SNMP setting). For each SNMPv2c trap it prints "TRAP <community> <trap oid> <message>", the
# message being the trap's octet-string value.
#
#   snmp_trap_receiver.py [port]
import socket
import sys

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 1162


def items(data):
    """The (tag, value) pairs of a BER encoding, constructed ones opened."""
    i = 0
    while i < len(data):
        tag, length = data[i], data[i + 1]
        i += 2
        if length & 0x80:
            count = length & 0x7F
            length = int.from_bytes(data[i:i + count], "big")
            i += count
        value = data[i:i + length]
        i += length
        if tag & 0x20:
            yield from items(value)
        else:
            yield tag, value


def oid(value):
    arcs, arc = [value[0] // 40, value[0] % 40], 0
    for byte in value[1:]:
        arc = arc << 7 | byte & 0x7F
        if not byte & 0x80:
            arcs.append(arc)
            arc = 0
    return ".".join(map(str, arcs))


server = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
server.bind(("127.0.0.1", PORT))
while True:
    packet, _ = server.recvfrom(65535)
    fields = list(items(packet))
    strings = [v.decode(errors="replace") for t, v in fields if t == 0x04]
    oids = [oid(v) for t, v in fields if t == 0x06]
    print("TRAP %s %s %s" % (strings[0], oids[2] if len(oids) > 2 else "", strings[-1] if len(strings) > 1 else ""), flush=True)
