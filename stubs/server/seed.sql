-- Stand-in data for trying every job: user tecnico, password campo (stored as MD5 of CAMPO).
INSERT INTO jtestes.usuarios VALUES (1, 'Técnico de Campo', 'tecnico', MD5('CAMPO'));
INSERT INTO jtestes.vendedores VALUES (7, 'Ana Souza'), (8, 'Bruno Lima');
INSERT INTO jtestes.clientes (cliente, Nome, Fantasia, CPFCNPJ, Telefone1, Cidade, UF) VALUES
    (1, 'João Pereira', 'Fazenda Boa Vista', '123.456.789-00', '(34) 99999-0001', 'Uberaba', 'MG'),
    (2, 'Maria Oliveira', 'Sítio Santa Rita', '987.654.321-00', '(34) 99999-0002', 'Araxá', 'MG'),
    (3, 'Agro Cerrado Ltda', 'Agro Cerrado', '12.345.678/0001-90', '(34) 3333-0003', 'Patrocínio', 'MG');
INSERT INTO jtestes.enderecos (Id, Codigo, Tipo, Fantasia, IE, CEP, Logradouro, Bairro, UF) VALUES
    (10, 1, 'C', 'Fazenda Boa Vista', '001', 38000000, 'Rodovia BR-050 km 10', 'Zona Rural', 'MG'),
    (11, 1, 'C', 'Retiro do Córrego', '002', 38000000, 'Estrada do Córrego', 'Zona Rural', 'MG'),
    (12, 2, 'C', 'Sítio Santa Rita', '003', 38180000, 'Estrada Municipal 5', 'Zona Rural', 'MG'),
    (13, 3, 'E', 'Escritório', '', 38740000, 'Rua Central, 100', 'Centro', 'MG');
INSERT INTO jtestes.cli_culturas VALUES (100, 10, 52.5, 1), (101, 11, 30, 2), (102, 11, 12.75, 1), (103, 12, 8, 2);

INSERT INTO agrovisitas.visita VALUES (1, 100, '2026-11-10 08:00:00', 7, 'S', '2026-11-10', 'Visita de rotina', NULL);
INSERT INTO agrovisitas.culturas VALUES (1, 'Soja', 'Glycine max', 'Grãos'), (2, 'Milho', 'Zea mays', 'Grãos'),
    (3, 'Café', 'Coffea arabica', 'Perenes');
INSERT INTO agrovisitas.variantes VALUES
    (1, 'BRS 1010', 1, 'Cultivar', 'Embrapa', 'Registrada', '1', 'Convencional', 'Cerrado', '2015-03-10'),
    (2, 'AG 8088', 2, 'Híbrido', 'Agroceres', 'Registrada', '2', 'Transgênico', 'Sudeste', '2012-07-01');
INSERT INTO agrovisitas.defensivos VALUES
    ('1001', 'Glifosato Forte', 'glifosato', 'Herbicida', 'Agroquímica A', '2010-01-15', 4, 3),
    ('1002', 'Percevex', 'tiametoxam + lambda-cialotrina', 'Inseticida', 'Agroquímica B', '2014-05-20', 3, 2),
    ('1003', 'Lagartox', 'clorantraniliprole', 'Inseticida', 'Agroquímica C', '2016-09-01', 5, 3);
INSERT INTO agrovisitas.pragas_insetos VALUES (1, 'Soja', 'Euschistus heros', 'Percevejo-marrom', NULL),
    (2, 'Milho', 'Spodoptera frugiperda', 'Lagarta-do-cartucho', 'Lagarta-militar'),
    (3, 'Soja', 'Helicoverpa armigera', 'Lagarta-helicoverpa', NULL);
INSERT INTO agrovisitas.pragas_plantas VALUES (1, 'Bidens pilosa', 'Picão-preto', 'Carrapicho', NULL, NULL),
    (2, 'Digitaria insularis', 'Capim-amargoso', NULL, NULL, NULL),
    (3, 'Conyza bonariensis', 'Buva', 'Voadeira', NULL, NULL);
