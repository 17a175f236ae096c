#!/usr/bin/env python3
# Writes manual.pdf and malformed.pdf: small protocol manuals in the layout DocumentParser reads.
# Hidden markers are written as their tokens ("S" + id). Each page holds one line of text, since the
# parser turns every line that ends in a line break into a separator token.
import os
T = lambda i: "S%d" % i
SEP, A, B, C, D, E = T(1106197733), T(1106204838), T(1106204885), T(1106204744), T(1106206610), T(1106206597)
PIECE, PFX, L, R, DEC, Q, DT, OPT = T(1106195302), T(1106195088), T(1106197637), T(1106197645), T(1106197685), T(1106197857), T(1106193372), T(1106197707)
CAP1, CAP2 = T(1106193171), T(1106193155)

def note(tag, caption, text):
    return SEP + PFX + tag + CAP1 + caption + CAP2 + " " + text + SEP

def pdf(path, pages):
    objs = ["<< /Type /Catalog /Pages 2 0 R >>", None, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"]
    kids = []
    for line in pages:
        esc = line.replace("\\", "\\\\").replace("(", "\\(").replace(")", "\\)")
        stream = "BT /F1 7 Tf 20 20 Td (%s) Tj ET" % esc
        objs.append("<< /Length %d >>\nstream\n%s\nendstream" % (len(stream), stream))
        objs.append("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 %d 50] /Resources << /Font << /F1 3 0 R >> >> /Contents %d 0 R >>" % (40 + 4 * len(line), len(objs)))
        kids.append("%d 0 R" % len(objs))
    objs[1] = "<< /Type /Pages /Kids [%s] /Count %d >>" % (" ".join(kids), len(kids))
    out, offs = "%PDF-1.4\n", []
    for i, o in enumerate(objs):
        offs.append(len(out))
        out += "%d 0 obj\n%s\nendobj\n" % (i + 1, o)
    x = len(out)
    out += "xref\n0 %d\n0000000000 65535 f \n" % (len(objs) + 1) + "".join("%010d 00000 n \n" % o for o in offs)
    out += "trailer\n<< /Size %d /Root 1 0 R >>\nstartxref\n%d\n%%%%EOF\n" % (len(objs) + 1, x)
    open(path, "w", encoding="latin-1").write(out)

here = os.path.dirname(os.path.abspath(__file__))
pdf(os.path.join(here, "manual.pdf"), [
    "Test protocol manual Pagina 1 van 1",
    "**RECEIPTS**" + SEP + "Receipt commands",
    "*30* Open receipt " + A + PIECE + PFX + "OpNum" + L + "2" + R + PIECE + PFX + "Mode" + L + "1" + R
    + C + PIECE + PFX + "RecNum" + L + "8" + R + PIECE + PFX + "Total" + L + "2" + DEC + "10" + R + " *TIMEOUT* = 5. "
    + D + note("OpNum", "Operator", "number of the operator") + note("Mode", "Mode", "kind of receipt") + OPT + "0-Fiscal" + SEP + OPT + "1-Service" + SEP
    + E + SEP + PFX + "RecNum number of the receipt" + SEP + "states: 1 " + B + " OPEN",
    "*38* Close receipt " + A + C + PIECE + PFX + "Total" + L + "2" + DEC + "10" + R + D + E + "states: 1 " + B + " CLOSE",
    "**INFO**" + SEP + "Information commands",
    "*3E* Read date and time " + A + C + PIECE + PFX + "Stamp" + DT + "DD-MM-YYYY hh:mm" + DT + D + E + "states: 0 " + B + " DATE",
    "*48* Set date and time " + A + PIECE + PFX + "Stamp" + DT + "DD-MM-YY hh:mm" + DT + C + D + note("Stamp", "Date", "date and time to set") + E + "states: 0 " + B + " SETDATE",
    "ECLI:NL end of the manual"])
pdf(os.path.join(here, "malformed.pdf"), [
    "Broken protocol manual Pagina 1 van 1",
    "**BROKEN**" + SEP + "Entries with faults",
    "*XY* Bad code " + A + PIECE + PFX + "Name" + L + "ab" + R + C + D + E + "states: 0 " + B + " BAD",
    "ECLI:NL"])
