CREATE TABLE PasswordLists (PasswordListID INTEGER PRIMARY KEY, PasswordList TEXT,
    UserName_Visible INT, Description_Visible INT, GenericField1_Visible INT,
    GenericField2_Visible INT, GenericField3_Visible INT, GenericField4_Visible INT,
    GenericField5_Visible INT, GenericField6_Visible INT, GenericField7_Visible INT,
    GenericField8_Visible INT, GenericField9_Visible INT, GenericField10_Visible INT,
    AccountType_Visible INT, URL_Visible INT, Password_Visible INT,
    ExpiryDate_Visible INT, Notes_Visible INT,
    GenericField1_Label TEXT DEFAULT 'GenericField1', GenericField2_Label TEXT DEFAULT 'GenericField2',
    GenericField3_Label TEXT DEFAULT 'GenericField3', GenericField4_Label TEXT DEFAULT 'GenericField4',
    GenericField5_Label TEXT DEFAULT 'GenericField5', GenericField6_Label TEXT DEFAULT 'GenericField6',
    GenericField7_Label TEXT DEFAULT 'GenericField7', GenericField8_Label TEXT DEFAULT 'GenericField8',
    GenericField9_Label TEXT DEFAULT 'GenericField9', GenericField10_Label TEXT DEFAULT 'GenericField10');
CREATE TABLE Passwords (PasswordID INTEGER PRIMARY KEY, PasswordListID INT, Title TEXT, UserName TEXT, Description TEXT,
    GenericField1 TEXT, GenericField2 TEXT, GenericField3 TEXT, GenericField4 TEXT, GenericField5 TEXT, GenericField6 TEXT,
    GenericField7 TEXT, GenericField8 TEXT, GenericField9 TEXT, GenericField10 TEXT,
    AccountType TEXT, URL TEXT, Password TEXT, ExpiryDate TEXT, Notes TEXT);
CREATE TABLE AccountTypes (AccountTypeID INTEGER PRIMARY KEY, AccountType TEXT);
CREATE TABLE PasswordListPermissions (PasswordListID INT, UserName TEXT, EmailAddress TEXT);
