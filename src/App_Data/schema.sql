CREATE TABLE PasswordLists (PasswordListID INTEGER PRIMARY KEY, PasswordList TEXT NOT NULL,
    UserName_Visible INTEGER DEFAULT 0, Description_Visible INTEGER DEFAULT 0,
    GenericField1_Visible INTEGER DEFAULT 0, GenericField2_Visible INTEGER DEFAULT 0,
    GenericField3_Visible INTEGER DEFAULT 0, GenericField4_Visible INTEGER DEFAULT 0,
    GenericField5_Visible INTEGER DEFAULT 0, GenericField6_Visible INTEGER DEFAULT 0,
    GenericField7_Visible INTEGER DEFAULT 0, GenericField8_Visible INTEGER DEFAULT 0,
    GenericField9_Visible INTEGER DEFAULT 0, GenericField10_Visible INTEGER DEFAULT 0,
    AccountType_Visible INTEGER DEFAULT 0, URL_Visible INTEGER DEFAULT 0,
    Password_Visible INTEGER DEFAULT 0, ExpiryDate_Visible INTEGER DEFAULT 0,
    Notes_Visible INTEGER DEFAULT 0,
    GenericField1_Label TEXT DEFAULT 'GenericField1', GenericField2_Label TEXT DEFAULT 'GenericField2',
    GenericField3_Label TEXT DEFAULT 'GenericField3', GenericField4_Label TEXT DEFAULT 'GenericField4',
    GenericField5_Label TEXT DEFAULT 'GenericField5', GenericField6_Label TEXT DEFAULT 'GenericField6',
    GenericField7_Label TEXT DEFAULT 'GenericField7', GenericField8_Label TEXT DEFAULT 'GenericField8',
    GenericField9_Label TEXT DEFAULT 'GenericField9', GenericField10_Label TEXT DEFAULT 'GenericField10');

CREATE TABLE Passwords (PasswordID INTEGER PRIMARY KEY,
    PasswordListID INTEGER NOT NULL REFERENCES PasswordLists (PasswordListID),
    Title TEXT NOT NULL, UserName TEXT, Description TEXT,
    GenericField1 TEXT, GenericField2 TEXT, GenericField3 TEXT, GenericField4 TEXT, GenericField5 TEXT,
    GenericField6 TEXT, GenericField7 TEXT, GenericField8 TEXT, GenericField9 TEXT, GenericField10 TEXT,
    AccountType TEXT, URL TEXT, Password TEXT, ExpiryDate TEXT, Notes TEXT);

CREATE TABLE AccountTypes (AccountTypeID INTEGER PRIMARY KEY, AccountType TEXT NOT NULL);

CREATE TABLE PasswordListPermissions (PasswordListID INTEGER NOT NULL REFERENCES PasswordLists (PasswordListID),
    UserName TEXT NOT NULL, EmailAddress TEXT NOT NULL);
