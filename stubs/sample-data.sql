-- Sample data standing in for the rest of the password manager, which creates lists, passwords and users.
INSERT INTO PasswordLists (PasswordListID, PasswordList, UserName_Visible, Description_Visible, GenericField1_Visible,
    GenericField1_Label, GenericField2_Visible, GenericField2_Label, AccountType_Visible, URL_Visible, Password_Visible,
    ExpiryDate_Visible, Notes_Visible)
VALUES (1, 'Web Servers', 1, 1, 1, 'Hostname', 1, 'Port', 1, 1, 1, 1, 1);

INSERT INTO Passwords (PasswordListID, Title, UserName, Description, GenericField1, GenericField2, AccountType, URL,
    Password, ExpiryDate, Notes) VALUES
    (1, 'Web 01 admin', 'admin', 'Front web server', 'web01', '22', 'Linux', 'https://web01.example.com', 'Tr1cky!pass', '2027-06-30', ''),
    (1, 'Web 02 admin', 'admin', 'Back web server', 'web02', '22', 'Linux', 'https://web02.example.com', 'An0ther#one', '', 'Rotated yearly'),
    (1, 'Database sa', 'sa', 'SQL database', 'db01', '1433', 'Database', '', 'Sql$ecret9', '2027-01-31', '');

INSERT INTO AccountTypes (AccountType) VALUES ('Database'), ('Linux'), ('Windows'), ('Web Site');

INSERT INTO PasswordListPermissions (PasswordListID, UserName, EmailAddress) VALUES
    (1, 'alice', 'alice@example.com'), (1, 'bob', 'bob@example.com');
