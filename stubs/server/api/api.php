<?php
// Stand-in for the company server's api/api.php: takes { "funcao": "LER" | "EXECUTAR", "comando": BASE64 SQL },
// runs the SQL on MariaDB (default database: the operational one) and answers LER with the rows,
// EXECUTAR with the rows changed, and any failure with { "erro": "..." }.
header('Content-Type: application/json; charset=utf-8');
try {
    $pedido = json_decode(file_get_contents('php://input'), true, 512, JSON_THROW_ON_ERROR);
    $banco = new mysqli('localhost', 'api', 'api', 'agrovisitas');
    $banco->set_charset('utf8mb4');
    $resultado = $banco->query(base64_decode($pedido['comando'], true));
    if ($pedido['funcao'] === 'LER') {
        echo json_encode($resultado->fetch_all(MYSQLI_ASSOC), JSON_THROW_ON_ERROR);
    } else {
        echo json_encode(['linhas' => $banco->affected_rows], JSON_THROW_ON_ERROR);
    }
} catch (Throwable $e) {
    echo json_encode(['erro' => $e->getMessage()]);
}
