import json, os, re, shutil, signal, socket, sqlite3, subprocess, time
from pathlib import Path

import pytest
import requests

REPO, URL = Path(__file__).parent.parent, "http://127.0.0.1:8080/bulkupdate.aspx"
STEP1 = 'id="ExportButton"'


@pytest.fixture(scope="module")
def site(tmp_path_factory):
    """`make run` on a copy of src/ with a fresh database."""
    root = tmp_path_factory.mktemp("site")
    shutil.copytree(REPO / "src", root / "src", ignore=shutil.ignore_patterns("*.db"))
    db = sqlite3.connect(root / "src/App_Data/passwords.db", isolation_level=None)
    db.executescript((REPO / "src/App_Data/schema.sql").read_text() + "INSERT INTO AccountTypes VALUES (1, 'Linux');")
    server = subprocess.Popen(["make", "-s", "run", f"PREFIX={root}"], cwd=REPO, stdout=open(root / "log", "w"), start_new_session=True)
    while server.poll() is None and any(socket.socket().connect_ex(("127.0.0.1", port)) for port in (8080, 9000, 2525)):
        time.sleep(1)
    yield db, root / "log"
    os.killpg(server.pid, signal.SIGTERM)


def add(db, table, **values):
    return db.execute(f"INSERT INTO {table} ({','.join(values)}) VALUES ({','.join('?' * len(values))})", [*values.values()]).lastrowid


def rows(db, list_id):
    return db.execute("SELECT * FROM Passwords WHERE PasswordListID = ?", (list_id,)).fetchall()


class Browser:
    """Opens the page for a list; click posts its form back as a browser does."""

    def __init__(self, list_id):
        self.session, self.url = requests.Session(), f"{URL}?PasswordListID={list_id}"
        self.text = self.session.get(self.url, timeout=120).text

    def click(self, target, argument="", csv=None, **fields):
        form = dict(re.findall(r'<input type="hidden" name="([^"]+)" id="[^"]+" value="([^"]*)"', self.text))
        response = self.session.post(self.url, {**form, "__EVENTTARGET": target, "__EVENTARGUMENT": argument, **fields},
                                     files=csv and {"RadUpload1": (*csv, "text/plain")})
        self.text, self.url, alert = response.text, response.url, re.search(r'alert\("(.*?)"\);<', response.text)
        self.alert = alert and json.loads(f'"{alert[1]}"')
        return response


def test_open_then_cancel_starts_over_at_step1(site):
    page = Browser(add(site[0], "PasswordLists", PasswordList="Team <A>", UserName_Visible=1))
    assert "<strong>'Team &lt;A&gt;'</strong>" in page.text and STEP1 in page.text
    page.click("RadTabStrip1", "1")
    assert "UserName" in page.text and "AccountTypeDiv" not in page.text and STEP1 not in page.text
    page.click("CancelButton")
    assert "'Team &lt;A&gt;'" in page.text and STEP1 in page.text and "UserName" not in page.text


def test_step2_shows_the_list_columns_and_account_types(site):
    page = Browser(add(site[0], "PasswordLists", PasswordList="Grid", GenericField3_Visible=1, GenericField3_Label="Host",
                       GenericField7_Visible=1, GenericField7_Label="Port", AccountType_Visible=1))
    page.click("RadTabStrip1", "1")
    assert re.findall(r"<td>\s*(\w+)\s*</td>.*?/images/(\w+)", page.text, re.S) == [
        ("PasswordID", "yes"), ("Title", "yes"), ("Host", "no"), ("Port", "no"), ("AccountType", "no")]
    assert re.findall(r"<option[^>]*>\s*(.*?)\s*<", page.text) == ["- Available Account Types -", "Linux"]


def test_export_then_test_update_and_update_mailing_each_user(site):
    db, log = site
    list_id = add(db, "PasswordLists", PasswordList="Import <A>", GenericField2_Visible=1, GenericField2_Label="Port", AccountType_Visible=1)
    first, second = [add(db, "Passwords", PasswordListID=list_id, Title=title, UserName="hidden", GenericField2=port) for title, port in (("aaa", "22"), ("bbb", None))]
    add(db, "Passwords", PasswordListID=0, Title="other list")
    for user in "a", "b":
        add(db, "PasswordListPermissions", PasswordListID=list_id, UserName=user, EmailAddress=user + "@example.com")
    export = Browser(list_id).click("ExportButton")
    assert export.text == f"PasswordID,Title,Port,AccountType\r\n{first},aaa,22,\r\n{second},bbb,,\r\n" and export.headers["Content-Type"] == "text/csv"
    csv, before, page = ("new.csv", export.text.replace(",22,", ",2222,").replace("bbb,,", "bbb,,Linux")), rows(db, list_id), Browser(list_id)
    page.click("RadTabStrip1", "2")
    page.click("TestImportButton", csv=csv)
    assert page.alert == "The file is valid: 2 password(s) would be updated." and rows(db, list_id) == before
    assert "new.csv" in page.text and "No invalid files" in page.text
    page.click("ImportPasswordsButton", csv=csv)
    assert page.alert == "2 password(s) updated." and "MESSAGE" not in log.read_text()
    assert [row[2:4] + row[6:7] + row[15:16] for row in rows(db, list_id)] == [("aaa", "hidden", "2222", None), ("bbb", "hidden", None, "Linux")]
    page.click("ImportPasswordsButton", csv=csv, NotifyUsers="True")
    mails = log.read_text().split("MESSAGE FOLLOWS")[1:]
    assert sorted(re.findall(r"To: (\S+)'", "".join(mails))) == ["a@example.com", "b@example.com"]
    assert all("'Import <A>'" in mail and "'aaa'" in mail and "'bbb'" in mail for mail in mails)


def test_faulty_uploads_are_reported_and_change_nothing(site):
    db, log = site
    list_id = add(db, "PasswordLists", PasswordList="Faults", AccountType_Visible=1, ExpiryDate_Visible=1)
    mine, other = add(db, "Passwords", PasswordListID=list_id, Title="web"), add(db, "Passwords", PasswordListID=0, Title="x")
    add(db, "PasswordListPermissions", PasswordListID=list_id, UserName="c", EmailAddress="c@example.com")
    page = Browser(list_id)
    page.click("RadTabStrip1", "2")
    page.click("TestImportButton", csv=("notes.txt", "x"))
    assert re.search(r"Invalid files:.*notes\.txt", page.text, re.S) and page.alert == "Please select a CSV file first."
    page.click("TestImportButton", csv=("", ""))
    assert "Invalid files:" not in page.text and page.alert == "Please select a CSV file first."
    csv = f"PasswordID,Title,AccountType,Expiry\n{other},x,,\n{mine},,,\n{mine},{'x' * 256},,\n{mine},web,Mac,2027-02-30\n{mine},web\n"
    page.click("ImportPasswordsButton", csv=("faults.csv", csv), NotifyUsers="True")
    assert re.findall(r"Line (\d): (\S+)", page.alert) == [
        ("1", "the"), ("2", "PasswordID"), ("3", "Title"), ("4", "Title"), ("5", "AccountType"), ("5", "ExpiryDate"), ("6", "2")]
    assert rows(db, list_id) == [(mine, list_id, "web") + (None,) * 17] and "c@example" not in log.read_text()
