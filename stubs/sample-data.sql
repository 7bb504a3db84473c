-- Stands in for the rest of the password manager, which makes lists, passwords and users.
INSERT INTO PasswordLists (PasswordListID, PasswordList, UserName_Visible, GenericField1_Visible, GenericField1_Label,
    AccountType_Visible, Password_Visible, ExpiryDate_Visible, Notes_Visible) VALUES (1, 'Web Servers', 1, 1, 'Host', 1, 1, 1, 1);
INSERT INTO Passwords (PasswordListID, Title, UserName, GenericField1, AccountType, Password, ExpiryDate, Notes) VALUES
    (1, 'Web 01', 'admin', 'web01', 'Linux', 'Tr1cky!pass', '2027-06-30', ''),
    (1, 'Web 02', 'admin', 'web02', 'Linux', 'An0ther#one', '', 'Rotated yearly'),
    (1, 'Database', 'sa', 'db01', 'Database', 'Sql$ecret9', '2027-01-31', '');
INSERT INTO AccountTypes (AccountType) VALUES ('Database'), ('Linux'), ('Windows');
INSERT INTO PasswordListPermissions VALUES (1, 'alice', 'alice@example.com'), (1, 'bob', 'bob@example.com');
