CREATE TABLE Items (SystemId INT, ManagerId INT, Name NVARCHAR(50), Age NVARCHAR(10));
INSERT INTO Items VALUES
(1, 10, 'Anna', '0-30'), (1, 10, 'Anna', '0-30'), (1, 10, 'Ben', '0-30'),
(1, 10, 'Ben', '31-60'), (1, 10, 'Cleo', '61-90'), (1, 10, 'Cleo', '61-90'),
(1, 10, 'Cleo', '61-90'), (1, 20, 'Dan', '0-30'), (2, 10, 'Eve', '31-60');
