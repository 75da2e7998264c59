-- Schema and seed data of the game's database; a fresh database is made from this file.
CREATE TABLE config (key TEXT PRIMARY KEY, value TEXT NOT NULL);
CREATE TABLE cars (id TEXT PRIMARY KEY, idx INTEGER, brand TEXT, model TEXT, purchased INTEGER, active INTEGER,
	money_to_unlock INTEGER, topspeed REAL, power REAL, minrpm REAL, rpm REAL, torque REAL, gearshiftrate REAL,
	gametopspeed REAL, traction INTEGER, tires INTEGER);
CREATE TABLE carcolors (car INTEGER, number INTEGER, color TEXT);
CREATE TABLE tracks (id TEXT PRIMARY KEY, purchased INTEGER, active INTEGER, money_to_unlock INTEGER);
CREATE TABLE results (id INTEGER PRIMARY KEY AUTOINCREMENT, circuit INTEGER, time_played TEXT, collisions INTEGER,
	laps INTEGER, ranking TEXT, last_waypoint INTEGER, distance REAL);
CREATE TABLE achievements (id TEXT PRIMARY KEY, kind TEXT, value INTEGER, achieved INTEGER);

INSERT INTO cars VALUES
('playerCar1', 0, 'Vortex', 'GT Street', 1, 1, 0, 220, 3200, 900, 7000, 3200, 20, 200, 1, 60),
('playerCar2', 1, 'Vortex', 'GT Wing', 0, 0, 250000, 230, 3600, 900, 7200, 3600, 22, 210, 1, 62),
('playerCar3', 2, 'Raven', 'RV Sport', 0, 0, 500000, 240, 4000, 1000, 7500, 4000, 24, 220, 2, 65),
('playerCar4', 3, 'Raven', 'RV Coupe', 0, 0, 750000, 245, 4200, 1000, 7600, 4200, 24, 225, 0, 66),
('playerCar5', 4, 'Kestrel', 'K4', 0, 0, 1000000, 250, 4500, 1000, 8000, 4500, 25, 230, 2, 68),
('playerCar6', 5, 'Kestrel', 'K5 Matte', 0, 0, 1500000, 255, 4800, 1100, 8200, 4800, 26, 235, 1, 70),
('playerCar7', 6, 'Falco', 'F-Line', 0, 0, 2000000, 260, 5000, 1100, 8500, 5000, 27, 240, 0, 72),
('playerCar8', 7, 'Falco', 'F-Line R', 0, 0, 2500000, 265, 5300, 1100, 8800, 5300, 28, 245, 1, 74),
('playerCar9', 8, 'Mistral', 'M9', 0, 0, 3000000, 270, 5600, 1200, 9000, 5600, 29, 250, 2, 76),
('playerCar10', 9, 'Mistral', 'M10', 0, 0, 4000000, 275, 5900, 1200, 9300, 5900, 30, 255, 2, 78),
('playerCar11', 10, 'Orca', 'Tide', 0, 0, 5000000, 280, 6200, 1200, 9600, 6200, 31, 260, 1, 80),
('playerCar12', 11, 'Orca', 'Tide S', 0, 0, 6500000, 285, 6500, 1300, 10000, 6500, 32, 265, 0, 82),
('playerCar13', 12, 'Zenit', 'Z1', 0, 0, 8000000, 290, 6800, 1300, 10400, 6800, 33, 270, 2, 85),
('playerCar14', 13, 'Zenit', 'Z2', 0, 0, 10000000, 300, 7200, 1300, 10800, 7200, 34, 280, 2, 88),
('playerCar15', 14, 'Atlas', 'Titan', 0, 0, 12500000, 310, 7600, 1400, 11400, 7600, 35, 290, 1, 92),
('playerCar16', 15, 'Atlas', 'Titan X', 0, 0, 15000000, 320, 8000, 1400, 12000, 8000, 36, 300, 2, 96);

-- Three paints a car; cars 2 and 5 are tinted by colour name, the others use a texture of that name.
WITH RECURSIVE n(i) AS (SELECT 0 UNION ALL SELECT i + 1 FROM n WHERE i < 15)
INSERT INTO carcolors SELECT i, c.number, CASE WHEN i IN (2, 5) THEN c.name ELSE 'Textures/Cars/car' || i || '_' || c.name END
FROM n, (SELECT 1 AS number, 'red' AS name UNION ALL SELECT 2, 'blue' UNION ALL SELECT 3, 'white') c;
WITH RECURSIVE n(i) AS (SELECT 0 UNION ALL SELECT i + 1 FROM n WHERE i < 15)
INSERT INTO config SELECT 'car' || i || 'coloractivated', '1' FROM n;

INSERT INTO tracks VALUES ('track1', 1, 1, 0), ('track2', 0, 0, 5000000), ('track3', 0, 0, 10000000), ('track4', 0, 0, 50000000);

INSERT INTO results (circuit, time_played, collisions, laps, ranking, last_waypoint, distance) VALUES (1, '60', 0, 0, '1', 0, 0);

-- Top speed goals per track and car, the police hits goal and the damage ones.
WITH RECURSIVE t(track) AS (SELECT 1 UNION ALL SELECT track + 1 FROM t WHERE track < 4),
c(car) AS (SELECT 1 UNION ALL SELECT car + 1 FROM c WHERE car < 16)
INSERT INTO achievements SELECT 'grp.com.quadabex.fdtopspeed.t' || track || '.c' || car, 'topspeed', 100 + 20 * track, 0 FROM t, c;
INSERT INTO achievements VALUES ('grp.com.quadabex.fdhitpolicecar', 'police', 3, 0),
('grp.com.quadabex.fddamage50', 'damage', 50, 0), ('grp.com.quadabex.fddamage100', 'damage', 100, 0);

INSERT INTO config VALUES ('practiseMode', '0'), ('muteSoundFX', '0'), ('playerName', 'Player'), ('perfectLaps', '0'),
('rankingPosition', '1'), ('userRankingID', '1'), ('extraLessSeconds', '0'), ('extraMoreSeconds', '0'), ('extraRepair', '0'),
('rateAlreadyRequested', '0'), ('rateGameCounter', '0'), ('rb', '0'), ('lastCollisionsGame', '0'), ('AchievementsInRace', '0');
