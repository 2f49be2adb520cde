#!/usr/bin/env python3
"""Rewrites the left-out list in Game.csproj: builds with every file in, then leaves out each file
that has errors (with its first error as the reason) and builds again, until the build is clean.
Files named in KEEP_OUT (duplicate copies) stay out whatever happens. Run: python3 Game/leftout.py"""
import os, re, subprocess, sys

HERE = os.path.dirname(os.path.abspath(__file__))
PROJ = os.path.join(HERE, "Game.csproj")
START, END = "<!-- left out: begin -->", "<!-- left out: end -->"
ERR = re.compile(r"^(/.*?\.cs)\(\d+,\d+\): error (CS\d+): (.*?) \[")

def write(entries):
    text = open(PROJ).read()
    lines = [f'    <Compile Remove="{p}" /> <!-- {r} -->' for p, r in sorted(entries.items())]
    body = "\n".join(lines)
    text = re.sub(re.escape(START) + ".*?" + re.escape(END),
                  START + ("\n" + body + "\n    " if body else "") + END, text, flags=re.S)
    open(PROJ, "w").write(text)

def keep_out():
    text = open(PROJ).read()
    return dict(re.findall(r'<Compile Remove="([^"]+)" /> <!-- (duplicate[^>]*?) -->', text))

def main():
    entries = keep_out()
    while True:
        write(entries)
        out = subprocess.run(["dotnet", "build", PROJ, "-nologo", "-clp:NoSummary", "-v:q"],
                             capture_output=True, text=True).stdout
        found = {}
        for line in out.splitlines():
            m = ERR.match(line.strip())
            if m:
                rel = os.path.relpath(m.group(1), HERE)
                reason = m.group(3).replace("--", "-").replace("(are you missing a using directive or an assembly reference?)", "").strip()
                found.setdefault(rel, f"{m.group(2)}: {reason}")
        if not found:
            if "error" in out and "Build FAILED" in out:
                print(out); return 1
            print(f"build clean; {len(entries)} files left out"); return 0
        if any(p.startswith("../stubs") or p.startswith("..\\stubs") for p in found):
            print("errors in stubs/:"); [print(p, r) for p, r in found.items() if "stubs" in p]; return 1
        entries.update(found)
        print(f"leaving out {len(found)} more ({len(entries)} in all)")

if __name__ == "__main__":
    sys.exit(main())
