import html
import json
import os
import re
import shutil
import signal
import sqlite3
import subprocess
import time
from pathlib import Path

import pytest
import requests

REPO = Path(__file__).resolve().parent.parent
URL = "http://127.0.0.1:8080/bulkupdate.aspx"


@pytest.fixture(scope="session")
def site(tmp_path_factory):
    """Serves a copy of src/ with a fresh database through `make run`; yields the database and the servers' output."""
    root = tmp_path_factory.mktemp("site")
    shutil.copytree(REPO / "src", root / "src", ignore=shutil.ignore_patterns("*.db", "upload"))
    db = sqlite3.connect(root / "src/App_Data/passwords.db", isolation_level=None)
    db.executescript((REPO / "src/App_Data/schema.sql").read_text())
    db.execute("INSERT INTO AccountTypes (AccountType) VALUES ('Linux'), ('Windows')")
    log = root / "servers.log"
    with open(log, "w") as out:
        server = subprocess.Popen(["make", "-s", "run", f"PREFIX={root}"], cwd=REPO, stdout=out, stderr=subprocess.STDOUT, start_new_session=True)
    for _ in range(120):
        try:
            requests.get(URL.replace("bulkupdate.aspx", "App_Themes/Menu.Metro.css"), timeout=5)
            break
        except requests.ConnectionError:
            time.sleep(1)
    yield db, log
    os.killpg(server.pid, signal.SIGTERM)


def make_list(db, name, visible=(), labels={}, passwords=(), users=()):
    """Adds a Password List showing the `visible` columns, with its passwords (dicts of column values) and users."""
    columns = [column + "_Visible" for column in visible] + [field + "_Label" for field in labels]
    list_id = db.execute(f"INSERT INTO PasswordLists (PasswordList{''.join(', ' + c for c in columns)}) VALUES (?{', ?' * len(columns)})",
                         [name] + [1] * len(visible) + list(labels.values())).lastrowid
    for password in passwords:
        db.execute(f"INSERT INTO Passwords (PasswordListID, {', '.join(password)}) VALUES (?{', ?' * len(password)})", [list_id, *password.values()])
    for user in users:
        db.execute("INSERT INTO PasswordListPermissions VALUES (?, ?, ?)", (list_id, user, user + "@example.com"))
    return list_id


class Browser:
    """Opens the page for a list, then posts its form back as a browser does when a link is clicked."""

    def __init__(self, list_id):
        self.session = requests.Session()
        self.response = self.session.get(URL, params={"PasswordListID": list_id}, timeout=120)

    def click(self, target, argument="", files=None, **fields):
        form = {name: html.unescape(value) for name, value in re.findall(r'<input type="hidden" name="([^"]+)" id="[^"]+" value="([^"]*)"', self.response.text)}
        form.update(__EVENTTARGET=target, __EVENTARGUMENT=argument, **fields)
        self.response = self.session.post(self.response.url, data=form, files=files, timeout=120)
        return self.response

    def alert(self):
        found = re.search(r'alert\("(.*?)"\);</script>', self.response.text)
        return json.loads(f'"{found.group(1)}"') if found else None
