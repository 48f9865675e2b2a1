#!/usr/bin/env python3
# Stand-in for a DIGITAL LINK switcher: it answers NTControl on 127.0.0.1 with its serial number
# (QSN), asking for the account when a password is given.
#   stubs/digital_link_switcher.py [port] [user] [password] [serial]
import sys
import threading

import ntcontrol

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 1024
SERIAL = sys.argv[4] if len(sys.argv) > 4 else "DL0001"
ntcontrol.start(PORT, sys.argv[2] if len(sys.argv) > 2 else "admin", sys.argv[3] if len(sys.argv) > 3 else "",
                lambda query: SERIAL if query == "QSN" else None)
threading.Event().wait()
