"""Stand-in for the SpeechKit server's status page, so the example can be tried here; not the real server.

python3 stubs/speechkit_status_server.py <port> serves 127.0.0.1:<port>: GET /status answers
<ServiceStatus><Status>Running</Status></ServiceStatus>, any other path 404.
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class StatusHandler(BaseHTTPRequestHandler):
    def do_GET(self):
        if self.path != "/status":
            self.send_error(404)
            return
        body = b"<ServiceStatus><Status>Running</Status></ServiceStatus>"
        self.send_response(200)
        self.send_header("Content-Type", "application/xml")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", int(sys.argv[1])), StatusHandler).serve_forever()
