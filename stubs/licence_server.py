#!/usr/bin/env python3
# Stand-in for the activation (licence) server, which can't be had: it refuses every request and
# logs each one (the requested URL, with its cmd and clientid) to the log file.
# Usage: python3 stubs/licence_server.py <port> <log file>; the program reaches it through
# http_proxy=http://127.0.0.1:<port>.
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Refuse(BaseHTTPRequestHandler):
    def do_GET(self):
        with open(sys.argv[2], 'a') as log:
            log.write(self.path + '\n')
        body = b'Refused'
        self.send_response(200)
        self.send_header('Content-Length', str(len(body)))
        self.send_header('Connection', 'close')
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


HTTPServer(('127.0.0.1', int(sys.argv[1])), Refuse).serve_forever()
