import re

from conftest import Browser, make_list

STEP1, STEP3 = 'id="ExportButton"', 'id="TestImportButton"'


def passwords(db, list_id):
    return db.execute("SELECT * FROM Passwords WHERE PasswordListID = ? ORDER BY PasswordID", (list_id,)).fetchall()


def test_page_opens_for_its_list_and_cancel_starts_over_at_step1(site):
    page = Browser(make_list(site[0], "Team <Servers>"))
    assert "<strong>'Team &lt;Servers&gt;'</strong>" in page.response.text and STEP1 in page.response.text
    page.click("RadTabStrip1", "2")
    assert STEP3 in page.response.text and STEP1 not in page.response.text
    page.click("CancelButton")
    assert "'Team &lt;Servers&gt;'" in page.response.text and STEP1 in page.response.text and STEP3 not in page.response.text


def test_step2_shows_the_list_columns_with_their_rules_and_account_types(site):
    db = site[0]
    page = Browser(make_list(db, "Grid", visible=["UserName", "GenericField3", "GenericField7", "AccountType", "ExpiryDate"],
                             labels={"GenericField3": "Host", "GenericField7": "Port"}))
    page.click("RadTabStrip1", "1")
    rows = re.findall(r'<td>\s*(.*?)\s*</td><td>\s*(.*?)\s*</td><td>\s*(.*?)\s*</td><td>\s*<img[^>]*src="/images/(\w+)', page.response.text)
    assert rows == [("PasswordID", "Integer", "", "yes"), ("Title", "Text", "255", "yes"), ("UserName", "Text", "255", "no"),
                    ("Host", "Text", "255", "no"), ("Port", "Text", "255", "no"), ("AccountType", "Text", "50", "no"),
                    ("ExpiryDate", "Date (yyyy-MM-dd)", "10", "no")]
    assert re.findall(r"<option[^>]*>\s*(.*?)\s*</option>", page.response.text)[1:] == ["Linux", "Windows"]
    page = Browser(make_list(db, "No account types", visible=["UserName"]))
    page.click("RadTabStrip1", "1")
    assert "Host" not in page.response.text and 'id="AccountTypeDiv"' not in page.response.text


def test_export_writes_the_list_passwords_as_csv(site):
    db = site[0]
    list_id = make_list(db, "Export", visible=["GenericField2", "ExpiryDate"], labels={"GenericField2": "Port"},
                        passwords=[{"Title": "web", "UserName": "hidden", "GenericField2": "22", "ExpiryDate": "2027-06-30"}, {"Title": "db"}])
    make_list(db, "Other", passwords=[{"Title": "other"}])
    first, second = [row[0] for row in passwords(db, list_id)]
    response = Browser(list_id).click("ExportButton")
    assert response.headers["Content-Type"] == "text/csv"
    assert response.text == f"PasswordID,Title,Port,ExpiryDate\r\n{first},web,22,2027-06-30\r\n{second},db,,\r\n"


def test_test_update_then_update_writes_the_edits_and_mails_each_user_when_asked(site):
    db, log = site
    list_id = make_list(db, "Import <One>", visible=["UserName", "AccountType"],
                        passwords=[{"Title": "web", "UserName": "a"}, {"Title": "db", "UserName": "b"}], users=["alice", "bob"])
    csv = {"RadUpload1": ("passwords.csv", Browser(list_id).click("ExportButton").text.replace(",web,a,", ",web,root,").replace(",db,b,", ",db,b,Linux"))}
    before = passwords(db, list_id)
    page = Browser(list_id)
    page.click("RadTabStrip1", "2")
    page.click("TestImportButton", files=csv)
    assert page.alert() == "The file is valid: 2 password(s) would be updated." and passwords(db, list_id) == before
    assert "passwords.csv" in page.response.text and "No invalid files" in page.response.text
    page.click("ImportPasswordsButton", files=csv)
    assert page.alert() == "2 password(s) updated." and "alice@" not in log.read_text()
    assert [row[2:4] + row[15:16] for row in passwords(db, list_id)] == [("web", "root", None), ("db", "b", "Linux")]
    page.click("ImportPasswordsButton", files=csv, NotifyUsers="True")
    mails = log.read_text().split("MESSAGE FOLLOWS")[1:]
    assert sorted(re.search(r"To: (\S+)'", mail).group(1) for mail in mails) == ["alice@example.com", "bob@example.com"]
    assert all("Import <One>" in mail and "'web'" in mail and "'db'" in mail for mail in mails)


def test_update_reports_each_fault_with_its_line_and_changes_nothing(site):
    db, log = site
    list_id = make_list(db, "Faults", visible=["AccountType", "ExpiryDate"], passwords=[{"Title": "web"}], users=["carol"])
    mine, = [row[0] for row in passwords(db, list_id)]
    other = passwords(db, make_list(db, "Not mine", passwords=[{"Title": "x"}]))[0][0]
    csv = f"PasswordID,Title,AccountType,Expiry\n{other},x,,\n{mine},,,\n{mine},{'x' * 256},,\n{mine},web,Mac,2027-02-30\n{mine},web\n"
    before = passwords(db, list_id)
    page = Browser(list_id)
    page.click("RadTabStrip1", "2")
    page.click("ImportPasswordsButton", files={"RadUpload1": ("faults.csv", csv)}, NotifyUsers="True")
    assert page.alert().split("\n") == [
        "Line 1: the header line must be the exported one: PasswordID,Title,AccountType,ExpiryDate",
        f"Line 2: PasswordID '{other}' is not a password of this list.", "Line 3: Title is required.",
        "Line 4: Title is longer than 255 characters.", "Line 5: AccountType 'Mac' is not an account type.",
        "Line 5: ExpiryDate '2027-02-30' is not a yyyy-MM-dd date.", "Line 6: 2 values instead of 4.", "No passwords were updated."]
    assert passwords(db, list_id) == before and "carol@" not in log.read_text()


def test_upload_lists_an_invalid_file_and_asks_for_a_csv_file(site):
    page = Browser(make_list(site[0], "Upload"))
    page.click("RadTabStrip1", "2")
    page.click("TestImportButton", files={"RadUpload1": ("notes.txt", "x", "text/plain")})
    assert re.search(r"Invalid files:.*notes\.txt", page.response.text, re.S) and page.alert() == "Please select a CSV file first."
    page.click("TestImportButton", files={"RadUpload1": ("", b"")})
    assert "Invalid files:" not in page.response.text and page.alert() == "Please select a CSV file first."
