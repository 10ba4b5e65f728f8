-- Example rows for the README's report lines and the tests: two families, their policies and LIC (VMPro) policies
INSERT INTO Grou VALUES (1, 'SHAH', 'Ramesh Shah'), (2, 'RAO', 'Anita Rao');
INSERT INTO Memb VALUES
  (11, 1, 1, 'Ramesh', '1960-05-20', '12 Park Road', 'Bandra', '', '', 'Mumbai', '400050', 'ramesh@example.com', '', '9820000011', '0222640001'),
  (12, 1, 2, 'Meena', '1965-08-31', '12 Park Road', 'Bandra', '', '', 'Mumbai', '400050', 'meena@example.com', '', '9820000012', '0222640001'),
  (21, 2, 1, 'Anita', '1970-01-10', '4 Lake View', 'Indiranagar', '', '', 'Bengaluru', '560038', 'anita@example.com', '', '9845000021', '0802520002');
INSERT INTO Insu VALUES (1, 'LIC'), (2, 'HDFC Life'), (3, 'SBI Life');
INSERT INTO Prod VALUES (101, 2, 'HDFC Pension Plus'), (102, 3, 'SBI Term Shield'), (103, 2, 'HDFC Click2Invest');
INSERT INTO ProdCate VALUES (101, 1), (102, 2), (103, 3);
INSERT INTO Poli VALUES
  (1001, 'HP-1001', 11, 101, 'In Force', '2005-04-15', 20, 20, 500000, 25000, '2025-04-15', '2025-04-15', '2045-04-15', 12000, 'Q', 'Pension'),
  (1002, 'ST-1002', 12, 102, 'In Force', '2018-06-30', 25, 25, 1000000, 12000, '2043-06-30', NULL, NULL, NULL, NULL, NULL),
  (1003, 'HC-1003', 21, 103, 'Lapsed', '2015-09-10', 15, 15, 300000, 15000, '2030-09-10', NULL, NULL, NULL, NULL, NULL),
  (1004, 'HP-1004', 12, 101, 'In Force', '2010-01-01', 20, 20, 200000, 10000, '2030-01-01', NULL, '2033-01-01', 5000, NULL, 'Pension'),
  (1005, 'HC-1005', 11, 103, 'In Force', '2019-02-28', 10, 10, 250000, 20000, '2029-02-28', NULL, NULL, NULL, NULL, NULL),
  (1006, 'HP-1006', 21, 101, 'In Force', '2008-01-10', 20, 20, 300000, 15000, '2028-01-10', '2030-01-10', '2032-01-10', 6000, 'A', 'Pension');
INSERT INTO PoliCashFlow VALUES
  (1001, '2020-04-15', 40000, NULL, 'Survival', 'Survival benefit'),
  (1002, '2028-06-30', 100000, 20000, 'Survival', 'Survival benefit'),
  (1002, '2043-06-30', 1000000, 250000, 'Maturity', 'Maturity benefit'),
  (1003, '2030-09-10', 300000, NULL, 'Maturity', 'Maturity benefit');
INSERT INTO PoliPremDue VALUES (1002, '2026-06-30'), (1002, '2027-06-30'), (1003, '2026-03-10'), (1003, '2026-09-10'), (1003, '2027-03-10');
INSERT INTO LicPoli VALUES
  ('L100', 11, 'A1', 'Jeevan Anand', 'I', '2010-01-31', 25, 25, '2035-01-31', 8000, '.*.....*....'),
  ('L101', 12, 'A1', 'Jeevan Labh', 'R', '2026-08-15', 16, 10, '2042-08-15', 6000, '************'),
  ('L102', 21, 'B2', 'Money Back', 'I', '2012-05-10', 20, 15, '2032-05-10', 10000, '....*.......'),
  ('L103', 11, 'B2', 'Endowment', 'I', '2000-03-01', 30, 20, '2030-03-01', 9000, '..*.........');
INSERT INTO LicInflow VALUES
  ('L100', '2020-01-31', 50000, 0, 'Survival benefit'),
  ('L100', '2027-01-31', 50000, 0, 'Survival benefit'),
  ('L100', '2035-01-31', 500000, 300000, 'Maturity'),
  ('L101', '2031-08-15', 60000, 0, 'Survival benefit'),
  ('L102', '2027-05-10', 30000, 0, 'Survival benefit'),
  ('L103', '2030-03-01', 200000, 150000, 'Maturity');
INSERT INTO ProdFactShee VALUES
  (101, 'Rider', 'Accidental death', 'Up to 10 lakh'),
  (101, 'PremiumModes', 'Yearly', '1.00'),
  (101, 'MortalityCharges', 'Age 40', '1.85 per 1000'),
  (101, 'ProdAdditionalDetails', 'Vesting age', '45 to 70'),
  (101, 'ProductBenefits', 'Vesting benefit', 'Fund value'),
  (101, 'ProductTerms', 'Policy term', '10 to 35 years');
