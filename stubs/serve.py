# Stand-in for the promotion file server (ads.example): not the real server. Serves stubs/promotion/,
# or the folder given, on 127.0.0.1 to proxied requests for any host name, and prints its port.
# Usage: python3 stubs/serve.py [PORT [FOLDER]]
import http.server, os, sys, urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        return super().translate_path(urllib.parse.urlsplit(path).path)


port = int(sys.argv[1]) if len(sys.argv) > 1 else 8080
folder = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(__file__), "promotion")
server = http.server.ThreadingHTTPServer(("127.0.0.1", port), lambda *a: Handler(*a, directory=folder))
print(server.server_address[1], flush=True)
server.serve_forever()
