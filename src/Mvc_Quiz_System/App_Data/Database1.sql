CREATE TABLE Category (Id int PRIMARY KEY, Name nvarchar);
CREATE TABLE Quiz (Id INTEGER PRIMARY KEY AUTOINCREMENT, Question nvarchar, OptionA nvarchar, OptionB nvarchar, OptionC nvarchar, OptionD nvarchar, Correct nvarchar, Category int NOT NULL REFERENCES Category (Id));
CREATE TABLE UserInfo (FirstName nvarchar, LastName nvarchar, Username nvarchar PRIMARY KEY, Password nvarchar, Status nvarchar);
CREATE TABLE Result (Id INTEGER PRIMARY KEY AUTOINCREMENT, Username nvarchar REFERENCES UserInfo (Username), TotalQuestions int, Correct int, Score int, Category nvarchar);
INSERT INTO Category (Id, Name) VALUES (1, 'Computer Science'), (2, 'General Knowledge'), (3, 'General Science');
