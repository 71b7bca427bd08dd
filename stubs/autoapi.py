# Stand-in for the back end's web API that PushWorkorder calls under AutoApi; it does none of the
# back end's work. It answers every GET with 200 and prints the path. Usage: autoapi.py [port]
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        print(self.path, flush=True)
        body = b'ok'
        self.send_response(200)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, format, *args):
        pass


HTTPServer(('127.0.0.1', int(sys.argv[1]) if len(sys.argv) > 1 else 5000), Handler).serve_forever()
