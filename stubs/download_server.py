#!/usr/bin/env python3
"""Stand-in for the vendor's download server, which can't be had here.

Serves a folder on 127.0.0.1 as the server's root (download/zalbeza_300w/upgrade.kt and so on).
The program reaches it through http_proxy, so requests come in absolute form
(GET http://upgrade.vendor.example/download/...): only their path is looked up.
Usage: download_server.py PORT FOLDER
"""
import functools
import http.server
import sys
import urllib.parse


class ProxiedFileHandler(http.server.SimpleHTTPRequestHandler):
    def translate_path(self, path):
        return super().translate_path(urllib.parse.urlsplit(path).path)


if __name__ == '__main__':
    handler = functools.partial(ProxiedFileHandler, directory=sys.argv[2])
    http.server.ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), handler).serve_forever()
