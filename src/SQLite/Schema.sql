-- The local database of TotalControlLite: the menu cache, the settings row, and sales held
-- until they are sent. Make it with: sqlite3 TotalControlLite.db < Schema.sql
CREATE TABLE teaLayer (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    LayerName TEXT,
    LayerIndex INT NOT NULL
);

CREATE TABLE teaMenu (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    StockID INT NOT NULL,
    Name TEXT,
    Price NUMERIC NOT NULL,
    LayerIndex INT NOT NULL,
    ButtonIndex INT NOT NULL,
    BackgroundColour TEXT,
    VariablePrice BOOLEAN,
    Barcode TEXT
);

CREATE TABLE teaSettings (
    Version TEXT,
    LastMenuUpdate TEXT,
    LastSchoolID INT NOT NULL,
    LastSchoolName TEXT
);

INSERT INTO teaSettings (Version, LastMenuUpdate, LastSchoolID, LastSchoolName) VALUES ('1', '', 0, '');

CREATE TABLE teaOfflineTransaction (
    OfflineTransactionID INTEGER PRIMARY KEY AUTOINCREMENT,
    TransactionDate DATETIME NOT NULL,
    SchoolID INT NOT NULL,
    TransactionType INT NOT NULL
);

CREATE TABLE teaOfflineTransactionDetail (
    OfflineTransactionID INT NOT NULL,
    StockID INT NOT NULL,
    Price NUMERIC NOT NULL,
    VariablePrice BOOLEAN
);

CREATE TABLE teaEftposTransaction (
    TransactionID INTEGER PRIMARY KEY AUTOINCREMENT,
    TransactionTypeID INT NOT NULL,
    CardNumber TEXT,
    CashAmount NUMERIC NOT NULL,
    CardAmount NUMERIC NOT NULL
);

CREATE TABLE teaEftposTransactionStockItems (
    TransactionID INT NOT NULL,
    StockID INT NOT NULL,
    Price NUMERIC NOT NULL,
    VariablePrice BOOLEAN
);
