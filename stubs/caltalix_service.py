#!/usr/bin/env python3
"""Stand-in for the vendor's update and licence web service (SOAP 1.1, the Services.asmx that
SecureFolder.CaltaLixServer.CaltaLixServices calls). It answers on 127.0.0.1 only.

UpdateCheck(ProductID) answers the product's latest version from the data file (products.json
beside this file, or the file given as the second argument), read anew on every request; an
unknown product id gets a SOAP fault. ActivateSF, being a licence check, always answers false.

Usage: caltalix_service.py [PORT] [DATA_FILE]   (default port 8731)
"""
import json
import os
import sys
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, HTTPServer
from xml.sax.saxutils import escape

SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
NS = "http://tempuri.org/"
FIELDS = ("VersionID", "VersionString", "ReleaseDate", "Size", "Notes")
DATA = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "products.json")


def envelope(body):
    return ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body>%s'
            '</soap:Body></soap:Envelope>' % (SOAP, body)).encode("utf-8")


def fault(message):
    return envelope("<soap:Fault><faultcode>soap:Client</faultcode><faultstring>%s</faultstring>"
                    "</soap:Fault>" % escape(message))


def update_check(call):
    product_id = call.findtext("{%s}ProductID" % NS, "").strip()
    with open(DATA, encoding="utf-8") as f:
        product = json.load(f).get(product_id)
    if product is None:
        return None, "Unknown product id: " + product_id
    fields = "".join("<%s>%s</%s>" % (k, escape(str(product.get(k, ""))), k) for k in FIELDS)
    return "<UpdateCheckResponse xmlns=\"%s\"><UpdateCheckResult>%s</UpdateCheckResult></UpdateCheckResponse>" % (NS, fields), None


def activate_sf(call):
    return "<ActivateSFResponse xmlns=\"%s\"><ActivateSFResult>false</ActivateSFResult></ActivateSFResponse>" % NS, None


METHODS = {"UpdateCheck": update_check, "ActivateSF": activate_sf}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        data = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        try:
            body = ET.fromstring(data).find("{%s}Body" % SOAP)
            call = body[0]
            name = call.tag.split("}")[-1]
            if name not in METHODS:
                result, error = None, "Unknown method: " + name
            else:
                result, error = METHODS[name](call)
        except (ET.ParseError, IndexError, TypeError, ValueError) as e:
            result, error = None, "Bad request: %s" % e
        payload = envelope(result) if error is None else fault(error)
        self.send_response(200 if error is None else 500)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(payload)))
        self.end_headers()
        self.wfile.write(payload)

    def log_message(self, format, *args):
        sys.stderr.write("caltalix_service: " + (format % args) + "\n")


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8731
    HTTPServer(("127.0.0.1", port), Handler).serve_forever()
