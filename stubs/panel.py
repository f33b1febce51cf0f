#!/usr/bin/env python3
"""Stand-in alarm panel (a device, not rebuilt): plays the panel on a pseudo-terminal.

It answers each read request (byte 1, 14 header characters, byte 5, zero padding) from the
memory files it is given: the reply echoes the header, carries the data held for the request's
Index and SubIndex from position 17, padded with '0' to the lengths the program needs, and ends
with byte 5. It answers only its own device address (two hex digits for an address panel, two
decimal digits for a 1/832) and stays silent for anything it does not hold.

Memory file: a line "kind address" or "kind 832", then lines "Index SubIndex data", where data
is hex digits or "text" (sent as cp1251 hex). Lines starting with '#' are comments.

    python3 stubs/panel.py --link /dev/ttyUSB7 --address 1 stubs/address.mem stubs/832.mem
"""
import argparse, os, select, signal, sys, tty


def load(fn):
    kind, mem = "address", {}
    for line in open(fn, encoding="utf-8"):
        line = line.strip()
        if not line or line.startswith("#"):
            continue
        index, sub, data = (line.split(None, 2) + ["", ""])[:3]
        if index == "kind":
            kind = sub
        elif data.startswith('"'):
            mem[index + sub] = data.strip('"').encode("cp1251").hex().upper()
        else:
            mem[index + sub] = data
    return kind, mem


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument("--link", default="/dev/ttyUSB7")
    ap.add_argument("--address", type=int, default=1)
    ap.add_argument("memory", nargs="+")
    args = ap.parse_args()
    memories = [load(fn) for fn in args.memory]
    master, slave = os.openpty()
    tty.setraw(slave)  # the slave stays open here too, so the master never sees a hang-up
    if os.path.lexists(args.link):
        os.remove(args.link)
    os.symlink(os.ttyname(slave), args.link)
    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
    print("panel on", args.link, "->", os.ttyname(slave), "address", args.address, flush=True)
    frame = None
    try:
        while True:
            select.select([master], [], [])
            for b in os.read(master, 256):
                if b == 1:
                    frame = bytearray()
                elif b == 5 and frame is not None:
                    answer(master, frame.decode("ascii", "replace"), memories, args.address)
                    frame = None
                elif frame is not None and b != 0:
                    frame.append(b)
    finally:
        os.remove(args.link)


def answer(master, header, memories, address):
    for kind, mem in memories:
        own = "%02d" % address if kind == "832" else "%02X" % address
        data = mem.get(header[4:10])
        if len(header) == 14 and header[2:4] == own and data is not None:
            os.write(master, b"\x01" + (header + "00" + data.ljust(66, "0")).encode("ascii") + b"\x05")
            return


if __name__ == "__main__":
    main()
