#!/usr/bin/env python3
# Stand-in for the firewall's HTTPS API that the VPN client asks for its config:
# POST /api/vpn/<qstp|ssl|pptp> and /api/vpn/ssl_ca on 127.0.0.1:8880, with a self-signed
# certificate for 127.0.0.1 made at start (stubs/run has Mono trust it).
# Accounts come from stubs/accounts.
# Usage: firewall.py <work folder> <API header> <phonebook entry>
import hashlib, os, ssl, subprocess, sys, urllib.parse
from http.server import HTTPServer, BaseHTTPRequestHandler

work, header, entry = sys.argv[1:4]
cert, key = os.path.join(work, 'firewall.crt'), os.path.join(work, 'firewall.key')
subprocess.run(['openssl', 'req', '-x509', '-newkey', 'rsa:2048', '-nodes', '-days', '1',
                '-subj', '/CN=127.0.0.1', '-addext', 'subjectAltName=IP:127.0.0.1',
                '-keyout', key, '-out', cert], check=True, capture_output=True)

CONFIGS = {
    'qstp': 'server {gw}\nuser {user}\n',
    'ssl': 'client\ndev tun\nproto tcp\nremote {gw} 1194\nauth-user-pass\n',
    'pptp': '[{entry}]\nMEDIA=rastapi\nDEVICE=vpn\nPhoneNumber={gw}\n',
}


def account(user):
    """name password state types ipaddr, or None"""
    with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), 'accounts')) as f:
        for fields in (line.split() for line in f if not line.startswith('#')):
            if fields and fields[0] == user:
                return fields
    return None


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        form = urllib.parse.parse_qs(self.rfile.read(int(self.headers.get('Content-Length', 0))).decode())
        user, password = form.get('username', [''])[0], form.get('password', [''])[0]
        kind = self.path[len('/api/vpn/'):]
        if self.headers.get(header) != 'true' or not self.path.startswith('/api/vpn/'):
            return self.answer(403, 'forbidden')
        a = account(user)
        if a is None or hashlib.md5(a[1].encode()).hexdigest() != password:
            return self.answer(200, '1')
        if a[2] != '1':
            return self.answer(200, a[2])
        if kind == 'ssl_ca':
            with open(cert) as f:
                return self.answer(200, f.read())
        if kind not in a[3].split(','):
            return self.answer(200, '99')
        gw = self.connection.getsockname()[0]
        self.answer(200, '# gateway = %s\n# ipaddr = %s\n' % (gw, a[4]) + CONFIGS[kind].format(gw=gw, user=user, entry=entry))

    def answer(self, code, text):
        data = text.encode()
        self.send_response(code)
        self.send_header('Content-Type', 'text/plain')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


server = HTTPServer(('127.0.0.1', 8880), Handler)
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(cert, key)
server.socket = context.wrap_socket(server.socket, server_side=True)
open(os.path.join(work, 'firewall.ready'), 'w').close()
server.serve_forever()
