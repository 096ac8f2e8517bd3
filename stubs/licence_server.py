#!/usr/bin/env python3
"""Stand-in for the licence server: answers every request with a refusal (HTTP 403).

Run: python3 stubs/licence_server.py [port]   (default 8740, the LicenceServerAddress setting)
No licence key is ever made or granted here.
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Refuse(BaseHTTPRequestHandler):
    def refuse(self):
        length = int(self.headers.get("Content-Length") or 0)
        self.rfile.read(length)
        body = b"Licence requests are refused by this stand-in."
        self.send_response(403)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    do_GET = do_POST = refuse


HTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8740), Refuse).serve_forever()
