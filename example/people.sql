CREATE TABLE IF NOT EXISTS people (id INT PRIMARY KEY, name VARCHAR(100), city VARCHAR(100));
REPLACE INTO people (id, name, city) VALUES (1, 'Ada Lovelace', 'London'), (2, 'Alan Turing', 'Manchester'),
    (3, 'Smith & Co <Ltd>', 'Leeds');
