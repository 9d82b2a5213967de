# Stand-in for SQL Server: speaks the TDS that SqlClient sends on 127.0.0.1:1433 and runs
# the project's stored procedures (App_Data/<name>.sql) on an in-memory SQLite copy of ChartDb.sql.
import os, socket, socketserver, sqlite3, struct

DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), '../src/DrillDownHighchart/App_Data/')
db = sqlite3.connect(':memory:', check_same_thread=False)
db.executescript(open(DATA + 'ChartDb.sql').read())
COLLATION = bytes([9, 4, 208, 0, 52])

def bvarchar(s):
    return bytes([len(s)]) + s.encode('utf-16le')

def done(token, status=0, rows=0):
    return bytes([token]) + struct.pack('<HHQ', status, 0, rows)

def run_rpc(m):
    i = struct.unpack_from('<I', m)[0]
    n = struct.unpack_from('<H', m, i)[0]
    proc = m[i + 2:i + 2 + 2 * n].decode('utf-16le')
    i += 4 + 2 * n
    args = {}
    while i < len(m):
        n = m[i]
        name = m[i + 1:i + 1 + 2 * n].decode('utf-16le').lstrip('@')
        i += 2 + 2 * n
        if m[i] == 0x26:
            n = m[i + 2]
            args[name] = int.from_bytes(m[i + 3:i + 3 + n], 'little', signed=True) if n else None
            i += 3 + n
        else:
            n = struct.unpack_from('<H', m, i + 8)[0]
            args[name] = None if n == 0xFFFF else m[i + 10:i + 10 + n].decode('utf-16le')
            i += 10 + (n % 0xFFFF)
    cur = db.execute(open(DATA + proc + '.sql').read(), args)
    rows = cur.fetchall()
    ints = [isinstance(v, int) for v in rows[0]] if rows else [False] * len(cur.description)
    out = b'\x81' + struct.pack('<H', len(ints))
    for (col, *_), isint in zip(cur.description, ints):
        out += struct.pack('<IH', 0, 1) + (b'\x26\x04' if isint else b'\xe7\x40\x1f' + COLLATION) + bvarchar(col)
    for row in rows:
        out += b'\xd1'
        for v, isint in zip(row, ints):
            if isint:
                out += b'\x04' + struct.pack('<i', v)
            else:
                s = str(v).encode('utf-16le')
                out += struct.pack('<H', len(s)) + s
    return out + done(0xFF, 0x10, len(rows)) + b'\x79\0\0\0\0' + done(0xFE)

class Handler(socketserver.BaseRequestHandler):
    def handle(self):
        while True:
            m, last = b'', 0
            while not last:
                head = self.request.recv(8, socket.MSG_WAITALL)
                if not head:
                    return
                kind, last, size = head[0], head[1] & 1, struct.unpack('>H', head[2:4])[0]
                m += self.request.recv(size - 8, socket.MSG_WAITALL)
            if kind == 0x12:
                out = b'\0\0\x0b\0\x06\x01\0\x11\0\x01\xff' + bytes([16, 0, 0, 0, 0, 0, 2])
            elif kind == 0x10:
                ack = b'\x01\x74\0\0\x04' + bvarchar('stub') + bytes(4)
                out = b'\xe3\x08\0\x07\x05' + COLLATION + b'\0\xad' + struct.pack('<H', len(ack)) + ack + done(0xFD)
            else:
                out = run_rpc(m)
            self.request.sendall(struct.pack('>BBHHBB', 4, 1, 8 + len(out), 0, 1, 0) + out)

socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(('127.0.0.1', 1433), Handler).serve_forever()
